/*
 * Each frame, searches the active item-combine grid for the entry whose combine index equals
 * m_FindItemCombineIndex and moves this object onto it. On the first frame a match is found, it
 * also loads that combine record and its item data from the data manager into
 * m_FindItemCombineInfo. That load happens only once, guarded by m_UpdateFlag.
 */
using UnityEngine;

public class NItemCombineInfoPositionGui : MonoBehaviour 
{
	public int m_FindItemCombineIndex = 0;
	private bool m_UpdateFlag = false;
	public NItemCombineInfo m_FindItemCombineInfo;
	
	// Use this for initialization
	void Start () 
	{
		if(m_FindItemCombineInfo)
		{
			m_FindItemCombineInfo.InitItemInfo();
		}		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(NItemCombineFrame.sm_Instance != null)
		{
			NItemCombineInfo targetItemCombineInfo = null;
			if(NItemCombineFrame.sm_Instance.m_CombineGrid != null)
			{
				NItemCombineInfo[] itemCombineInfos = NItemCombineFrame.sm_Instance.m_CombineGrid.GetComponentsInChildren<NItemCombineInfo>();
				foreach( NItemCombineInfo itemCombineInfo in itemCombineInfos )
				{
					if(itemCombineInfo == null)
					{
						continue;
					}
					
					// The first match in child order wins, and only the combine index is compared.
					if(itemCombineInfo.ItemCombineData.m_ItemCombineIndex == m_FindItemCombineIndex)
					{
						targetItemCombineInfo = itemCombineInfo;
						break;
					}
				}					
			}
			
			if(targetItemCombineInfo)
			{
				transform.position = targetItemCombineInfo.transform.position;
				if(!m_UpdateFlag)
				{
					if(m_FindItemCombineInfo != null)
					{
						// The flag is set before the data lookup. If the data manager or the
						// record is missing, the lookup is not tried again on later frames.
						m_UpdateFlag = true;
						if(NDataManager.sm_Instance != null)
						{
							m_FindItemCombineInfo.ItemCombineData = NDataManager.sm_Instance.FindItemCombineDataMap(m_FindItemCombineIndex);
							if(m_FindItemCombineInfo.ItemCombineData!=null)
								m_FindItemCombineInfo.Item_Data	= m_FindItemCombineInfo.ItemCombineData.m_ItemData;
						}
					}
				}
			}
		}
	}
}
