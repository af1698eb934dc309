/*
 * Switches every non-null object in m_Targets on or off together; a null array is ignored.
 */
using UnityEngine;

public class NObjectVisibleToggle : MonoBehaviour 
{

	public GameObject[] m_Targets;

	public void SetVisible(bool bVisible)
	{
		if(m_Targets == null) return;

		foreach(GameObject target in m_Targets)
		{
			if(target == null) continue;

			target.SetActive(bVisible);
		}
	}
}
