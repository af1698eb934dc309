/*
 * Each frame, finds the inventory grid slot whose item index equals m_FindItemIndex and moves this
 * object onto it. On the first match, it copies that slot's item instance into
 * m_FindUpdateItemInfo, once only, guarded by m_UpdateFlag. After that, it only follows the slot's
 * position.
 */
using UnityEngine;

public class NItemPositionGui : MonoBehaviour 
{
	//////////////////////////////////////////////////////////////////////////
	public int m_FindItemIndex = 0;
	private bool m_UpdateFlag = false;
	//////////////////////////////////////////////////////////////////////////
	public NUpdateItemInfo m_FindUpdateItemInfo;
	//////////////////////////////////////////////////////////////////////////

	void Start () 
	{
		if(m_FindUpdateItemInfo)
		{
			m_FindUpdateItemInfo.InitItemInfo();
		}		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(NPanelItemInvenGui.sm_Instance != null && NPanelItemInvenGui.sm_Instance.mGrid != null)
		{
			NUpdateItemInfo targetInven = null;
			NUpdateItemInfo[] Invens = NPanelItemInvenGui.sm_Instance.mGrid.GetComponentsInChildren<NUpdateItemInfo>();
			foreach( NUpdateItemInfo inven in Invens )
			{
				// Slots that have no item instance or no item data are skipped instead of
				// compared.
				if(inven == null || inven.Item_Inst == null || inven.Item_Inst.ItemData == null)
				{
					continue;
				}

				if(inven.Item_Inst.ItemData.m_ItemIndex == m_FindItemIndex)
				{
					targetInven = inven;
					break;
				}
			}

			if(targetInven)
			{
				transform.position = targetInven.transform.position;
				if(!m_UpdateFlag)
				{
					if(m_FindUpdateItemInfo != null)
					{
						m_UpdateFlag = true;
						m_FindUpdateItemInfo.Item_Inst = targetInven.Item_Inst;
					}
				}
			}
		}		
	}
}
