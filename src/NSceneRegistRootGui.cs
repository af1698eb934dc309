/*
 * Empty registration-scene GUI root component with no behaviour of its own.
 */
using UnityEngine;

public class NSceneRegistRootGui : MonoBehaviour
{
	void Start () 
	{
    }
	
	void Update ()
	{
	}
}
