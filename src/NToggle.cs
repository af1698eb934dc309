/*
 * Writes one name to every non-null label in m_txToogleNameList and stores an int in the attached
 * NParamComp's m_ParamA.
 */
using UnityEngine;

public class NToggle : MonoBehaviour
{
	public UILabel[] m_txToogleNameList;
	public NParamComp m_Param;
	
	public void SetName( string name, int param )
	{
		if(m_txToogleNameList != null)
		{
			foreach(UILabel lb in m_txToogleNameList)
			{
				if(lb == null)
					continue;

				lb.text = name;
			}
		}

		if(m_Param != null)
		{
			m_Param.m_ParamA = param;
		}
	}

	public void UpdateGui()
	{

	}
}
