/*
 * Holds a static reference to the live instance: Awake sets it and OnDestroy clears it
 * unconditionally, so with two instances, destroying either one leaves it null.
 */
using UnityEngine;

public class NPopupAttach : MonoBehaviour
{
    public static NPopupAttach sm_Instance;

	private void Awake()
	{
		sm_Instance = this;
	}
	//------------------------------------------------------------------
	private void OnDestroy()
	{
		sm_Instance = null;
	}
	//------------------------------------------------------------------
	private void Start()
    {
	
	}
}
//----------------------------------------------------------------------
// End of file
//----------------------------------------------------------------------
