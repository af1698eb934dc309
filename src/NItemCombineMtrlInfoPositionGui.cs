using UnityEngine;

/// <summary>
/// Only initialises the attached material info. No position tracking is done here.
/// </summary>
public class NItemCombineMtrlInfoPositionGui : MonoBehaviour 
{
	public int m_FindItemCombineIndex = 0;
	public NItemCombineMtrlInfo m_FindItemCombineMtrlInfo;
	
	// Use this for initialization
	void Start () 
	{
		if(m_FindItemCombineMtrlInfo != null)
		{
			m_FindItemCombineMtrlInfo.InitItemInfo();
		}		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
