/*
 * Shows the rewards in NRaidInven's m_RewardList as item rows in a scroll view and then empties
 * that list, so each batch appears once. Currency rewards are mapped from their repository to an
 * item type and looked up by that type. Any other repository falls back to looking the item up by
 * RewardIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class NRaidResultRewardGui : NAddScrollViewItem
{
    public GameObject m_prefabItem;

    //------------------------------------------------------------------------------
    public void UpdateRewardData()
    {
        List<NetRewardData> rewardList = NRaidInven.sm_Instance.m_RewardList;
        
        int count = rewardList.Count;
        for (int i = 0; i < count; i++)
        {
            NItemInstance Item = null;

            NItemType Type = NItemType.None;
            // Repositories not listed here leave Type as None, which sends the reward to the
            // lookup by RewardIndex.
            switch (rewardList[i].RewardReposit)
            {
                case NRewardReposit.GoldInven: Type = NItemType.Gold; break;
                case NRewardReposit.CrystalInven: Type = NItemType.Crystal; break;
                case NRewardReposit.RubyInven: Type = NItemType.Ruby; break;
                case NRewardReposit.DiamondInven: Type = NItemType.Diamond; break;
                case NRewardReposit.HonorInven: Type = NItemType.Honor; break;
                case NRewardReposit.ScalesInven: Type = NItemType.Scales; break;
            }

            if (Type != NItemType.None)
            {
                NItemData itemData = NDataManager.sm_Instance.FindItemDataByType(Type);

                if (itemData != null)
                    Item = new NItemInstance(itemData);

                if (Item != null)
                    Item.m_ItemCount = rewardList[i].RewardCount;
            }
            else
            {
                NItemData itemData = NDataManager.sm_Instance.FindItemData(rewardList[i].RewardIndex);
                if (itemData != null)
                    Item = new NItemInstance(itemData);

                if (Item != null)
                    Item.m_ItemCount = rewardList[i].RewardCount;
            }

            // A reward whose item data is not found gets no row and is skipped without notice.
            if (Item != null)
            {
                GameObject itemReward = AddItem(m_prefabItem, false);
                if (itemReward != null)
                {
                    NUpdateItemInfo updateInfo = itemReward.GetComponent<NUpdateItemInfo>();
                    if (updateInfo != null)
                    {
                        itemReward.SetActive(true);
                        updateInfo.Item_Inst = Item;
                        // The count label reads "X" followed by the count, so a count of 25 shows
                        // "X25". The grade label is blanked.
                        updateInfo.TxCount.text = string.Format("X{0}", Item.m_ItemCount.ToString());
                        updateInfo.TxGrad.text = string.Empty;
                    }
                }
            }
        }

        mScrollView.ResetPosition();

        // Clearing the shared list means a second call adds no new rows until more rewards are
        // stored.
        rewardList.Clear();
    }

    //------------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();
    }

    //------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
