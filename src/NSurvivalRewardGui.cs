/*
 * Fills a scroll view with one item row per reward in NSurvivalInven's m_RewardList. Each reward
 * becomes an NItemInstance that carries the reward count. Currency repositories map to a fixed
 * item type that is looked up by type, and every other reward is looked up by its RewardIndex.
 * Rows are created through the inherited AddItem and the scroll view is reset after the loop.
 */
using System.Collections.Generic;
using UnityEngine;

public class NSurvivalRewardGui : NAddScrollViewItem
{
    public GameObject m_prefabItem = null;
    public GameObject m_prefabCard = null;

    public void UpdateRewardData()
    {
        List<NetRewardData> rewards = NSurvivalInven.sm_Instance.m_RewardList;
        int nCount = rewards.Count;

        for (int i = 0; i < nCount; ++i)
        {
            NItemInstance instItem = null;

            NItemType itemType = NItemType.None;
            // Gold, crystal, ruby, diamond, honor and scales repositories map to item types; any
            // other repository leaves None and falls through to the index lookup below.
            switch (rewards[i].RewardReposit)
            {
                case NRewardReposit.GoldInven:
                    itemType = NItemType.Gold;
                    break;
                case NRewardReposit.CrystalInven:
                    itemType = NItemType.Crystal;
                    break;
                case NRewardReposit.RubyInven:
                    itemType = NItemType.Ruby;
                    break;
                case NRewardReposit.DiamondInven:
                    itemType = NItemType.Diamond;
                    break;
                case NRewardReposit.HonorInven:
                    itemType = NItemType.Honor;
                    break;
                case NRewardReposit.ScalesInven:
                    itemType = NItemType.Scales;
                    break;
            }

            if (NItemType.None != itemType)
            {
                NItemData item = NDataManager.sm_Instance.FindItemDataByType(itemType);
                if (item != null)
                {
                    instItem = new NItemInstance(item);
                }

                if (instItem != null)
                {
                    // For example, a GoldInven reward with RewardCount 500 becomes the gold item
                    // with m_ItemCount 500.
                    instItem.m_ItemCount = rewards[i].RewardCount;
                }
            }
            else
            {
                NItemData item = NDataManager.sm_Instance.FindItemData(rewards[i].RewardIndex);
                if (item != null)
                {
                    instItem = new NItemInstance(item);
                }

                if (instItem != null)
                {
                    instItem.m_ItemCount = rewards[i].RewardCount;
                }
            }
            
            
            // Rewards whose item data cannot be found produce no row and are skipped without
            // notice.
            if (instItem != null)
            {
                GameObject goObj = AddItem(m_prefabItem, false);
                if (goObj != null)
                {
                    NUpdateItemInfo uiInfo = goObj.GetComponent<NUpdateItemInfo>();

                    // The new row is activated and given the instance only when it carries
                    // NUpdateItemInfo; otherwise it is left as AddItem returned it.
                    if (uiInfo != null)
                    {
                        goObj.SetActive(true);
                        uiInfo.Item_Inst = instItem;
                    }
                }
            }
        }

        mScrollView.ResetPosition();
    }
}
