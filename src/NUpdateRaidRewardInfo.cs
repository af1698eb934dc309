/*
 * Builds the reward list for one raid reward tier: a range label plus one scroll item for each
 * reward found. InitRewardInfo clears the scroll view and formats the tier's min and max by reward
 * type. It then picks the join or clear reward data by menutype, adds a NRaidRewardInfo item for
 * each matching reposit, and resets the scroll position. The reposit list holds only the dragon
 * scales entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class NUpdateRaidRewardInfo : NAddScrollViewItem
{
    /// <summary>
    /// Pairs the item data shown for a reward with its count; these are collected before any scroll
    /// items are created.
    /// </summary>
    public class RaidRewardinfo
    {
        public NItemData itemData = null;
        public int ItemCnt = 0;
    }

    public UILabel m_lbRank = null;

    public void start()
    {
    }

    // menuype  0 : 참여보상, 1 : 클리어보상, 2 : 활동점수 보상
    public void InitRewardInfo(NRaidRewardData rewardInfo, int menutype)
    {
        // Cleared first, so running this again replaces the items rather than appending to them; a
        // null rewardInfo leaves the view empty.
        ClearScrollView();
        if (rewardInfo != null)
        {
            string strFormat = string.Empty;

            // Reward type 1 is formatted as a rank, 2 as a percentage and 3 as a level; any other
            // type leaves the format empty, so the label ends up empty or just ~.
            switch (rewardInfo.m_RewardType)
            {
                case 1: strFormat = NUtil.Localize("Format_Rankings"); break;
                case 2: strFormat = "{0}%"; break;
                case 3: strFormat = "Lv.{0}"; break;
            }

            if (m_lbRank != null)
            {
                // Equal bounds show one value; otherwise both values are joined with ~, so a
                // percentage tier from 10 to 50 reads 10%~50%.
                if (rewardInfo.m_ValueMin == rewardInfo.m_ValueMax)
                {
                    m_lbRank.text = string.Format(strFormat, rewardInfo.m_ValueMax);
                }
                else
                {
                    m_lbRank.text = string.Format(strFormat, rewardInfo.m_ValueMin)
                        + "~" + string.Format(strFormat, rewardInfo.m_ValueMax);
                }
            }

            //보상
            if (rewardInfo.m_JoinRewardData != null || rewardInfo.m_ClearRewardData != null)
            {
                List<NRewardReposit> listreward = new List<NRewardReposit>();
                List<WealthType> listwealth = new List<WealthType>();

                // listreward and listwealth are parallel lists: index i pairs a reward reposit
                // with the wealth type whose item data is displayed.
                listreward.Add(NRewardReposit.ScalesInven);

                listwealth.Add(WealthType.DragonScales);

                List<RaidRewardinfo> listReward = new List<RaidRewardinfo>();

                for (int i = 0; i < listreward.Count; ++i)
                {
                    RaidRewardinfo info = new RaidRewardinfo();

                    NRewardData.NRewardBase NRDBase = null;

                    // menutype 0 and any unknown value read the join rewards, while 1 and 2 both
                    // read the clear rewards.
                    switch (menutype)
                    {
                        case 0:
                            NRDBase = (rewardInfo.m_JoinRewardData == null ? null : rewardInfo.m_JoinRewardData.m_Rewards.Find(s => s.Reposit == listreward[i]));
                            break;
                        case 1:
                            NRDBase = (rewardInfo.m_ClearRewardData == null ? null : rewardInfo.m_ClearRewardData.m_Rewards.Find(s => s.Reposit == listreward[i]));
                            break;
                        case 2:
                            NRDBase = (rewardInfo.m_ClearRewardData == null ? null : rewardInfo.m_ClearRewardData.m_Rewards.Find(s => s.Reposit == listreward[i]));
                            break;
                        default:
                            NRDBase = (rewardInfo.m_JoinRewardData == null ? null : rewardInfo.m_JoinRewardData.m_Rewards.Find(s => s.Reposit == listreward[i]));
                            break;
                    }

                    // Reposits with no matching reward are skipped, so listReward can be shorter
                    // than listreward or empty.
                    if (NRDBase == null)
                    {
                        continue;
                    }

                    info.ItemCnt = NRDBase.GetCount(NRewardData.NRewardBase.CountType.None);

                    // The displayed item comes from the wealth type, not from the reward entry
                    // itself.
                    int nItem = NConstants.GetWealthDataIndex(listwealth[i]);

                    info.itemData = NDataManager.sm_Instance.FindItemData(nItem);

                    listReward.Add(info);
                }

                for (int i = 0; i < listReward.Count; ++i)
                {
                    GameObject go = AddItemSelf();
                    if (go != null)
                    {
                        // Items without an NRaidRewardInfo component are still added but left
                        // uninitialized.
                        NRaidRewardInfo goScript = go.GetComponent<NRaidRewardInfo>();
                        if (goScript != null)
                        {
                            goScript.InitInfo(listReward[i].itemData, listReward[i].ItemCnt);
                        }
                    }
                }

                // Runs after every item has been added.
                ResetPosition();
            }
        }
    }
}
