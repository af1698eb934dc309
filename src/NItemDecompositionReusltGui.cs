/*
 * Lists the rewards returned by item decomposition in a grid of item tiles. addReward merges each
 * reward into a tile that already shows the same item index, found by FindItem, or builds a new
 * tile from the m_objReward template. The close button closes the window only once the
 * decomposition window has nothing selected, or when that window is gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class NItemDecompositionReusltGui : NGuiBase
{
	public static NItemDecompositionReusltGui sm_Instance = null;
	public GameObject m_objReward;
	public UIScrollView m_scrollView;
	public UIGrid m_grid;

	// Use this for initialization
    void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

	void Update()
	{
	}

	public void addReward(List<NetRewardData> dataList)
	{
		if(m_grid != null)
		{
			List<NItemInstance> newItemList = new List<NItemInstance>();
			// New tiles are created only after this loop, so two rewards with the same index in
			// one call both miss FindItem and produce two tiles; rewards arriving in later calls
			// merge into an existing tile.
			for(int i = 0; i < dataList.Count; i++)
			{
				NUpdateItemInfo item = FindItem((int)dataList[i].RewardIndex);
				if(item != null && item.Item_Inst != null)
				{
					item.Item_Inst.m_ItemCount += dataList[i].RewardCount;
					item.ReflashItem();
				}
				else
				{
					// A reward index with no item data is dropped.
					NItemData data = NDataManager.sm_Instance.FindItemData(dataList[i].RewardIndex);
					if(data != null)
					{
						NItemInstance itemInstance = new NItemInstance(data);
						itemInstance.m_ItemCount = dataList[i].RewardCount;
						newItemList.Add(itemInstance);
					}
				}
			}
			//분해 신규 아이템 보여줌
			for(int i = 0; i<newItemList.Count; i++)
			{
				GameObject itemGui = NManagerBase.sm_BaseInstance.CreateGui(m_objReward, m_grid.gameObject, GameLoad.CachingType.Mortality_LoadStep);
				if(itemGui != null)
				{
					itemGui.SetActive(true);
					NUpdateItemInfo newItemInfo = itemGui.GetComponent<NUpdateItemInfo>();
					if(newItemInfo != null && newItemList[i] != null)
					{
						newItemInfo.Item_Inst = newItemList[i];
						newItemInfo.SetItemCount(newItemList[i].m_ItemCount);
					}
					else
					{
						// A tile without NUpdateItemInfo is destroyed rather than left empty in
						// the grid.
						Destroy(itemGui);
					}
				}
			}
	
			newItemList.Clear();

			m_grid.Reposition();
		}
	}

	public NUpdateItemInfo FindItem(int itemIndex)
	{
		// Linear search over the grid's children by item index; the first match is returned.
		List<Transform> list = m_grid.GetChildList();
		if(list != null && list.Count>0)
		{
			foreach(Transform child in list)
			{
				NUpdateItemInfo info = child.GetComponent<NUpdateItemInfo>();
				if(info != null && info.Item_Inst != null && info.Item_Inst.ItemIndex == itemIndex)
				{
					return info;
				}
			}
		}
		return null;
	}
    /// <summary>
    /// 결과창 하단 닫기
    /// </summary>
    public void OnClick_CloseDecompos()
    {
        if (NItemDecompositionGui.sm_Instance != null)
        {
            if (NItemDecompositionGui.sm_Instance.IsEmptySelect())
                OnNotify_Close();
        }
        else
            OnNotify_Close();
    }
}
