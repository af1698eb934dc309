using UnityEngine;

public class NHeroDeckSlotInfo : MonoBehaviour
{
	/// <summary>
	/// Slot number for this deck slot; left at 0 unless set on the component or by other code.
	/// </summary>
	public int		m_SlotNum	= 0;

    // Use this for initialization
	void Start ()
	{
	
	}
}
