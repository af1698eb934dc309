/*
 * Raid reward table with one toggle per reward menu. OnChange_RewardMenu receives a menu index
 * and, when that toggle is checked, sets the description text, clears the scroll view and rebuilds
 * m_RewardInfolist. The basic menu builds 50 rows in code. The other menus use the reward data for
 * the difficulty of the boss selected in NRaidDetailInfo, with Easy as the default. Rows are
 * created first and initialised in a second pass, and each one receives the menu index.
 */
using UnityEngine;
using System.Collections.Generic;

public class NRaidRewardGui : NAddScrollViewItem
{
    public static NRaidRewardGui sm_Instance = null;

    public UIToggle[] m_toggle;

    public UILabel m_lbRaidReward;


    /// <summary>
    /// Pairs each created row component with the reward data it shows. The list is cleared and
    /// rebuilt on every menu change.
    /// </summary>
    protected List<UpdateRaidRewardInfo> m_RewardInfolist = new List<UpdateRaidRewardInfo>();

    public class UpdateRaidRewardInfo
    {
        public NUpdateRaidRewardInfo info;
        public NRaidRewardData rewardData;
    }


    //------------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        // The singleton is set in Start rather than Awake, so sm_Instance stays null until this
        // object has started.
        sm_Instance = this;
    }

    //------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    public void OnChange_RewardMenu(int menutype)
    {
        // Acts only when menutype is a valid toggle index and that toggle is checked. A call for
        // an unchecked toggle changes nothing.
        if (m_toggle != null && m_toggle.Length > menutype)
        {
            if (m_toggle[menutype].value == true)
            {
                // An index that matches none of the three cases leaves the description text
                // unchanged but still rebuilds the list below.
                switch ((NRaidRewardCalMenu)menutype )
                {
                    case NRaidRewardCalMenu.KillReward:
                        if (m_lbRaidReward != null)
                        {
                            m_lbRaidReward.text = NUtil.Localize("Raid_Reward_Attend_Desc");
                        }
                        break;
                    case NRaidRewardCalMenu.ScoreReward:
                        if (m_lbRaidReward != null)
                        {
                            m_lbRaidReward.text = NUtil.Localize("Raid_Reward_Suppress_Desc");
                        }
                        break;
                    case NRaidRewardCalMenu.BasicReward:
                        if (m_lbRaidReward != null)
                        {
                            m_lbRaidReward.text = NUtil.Localize("Raid_Reward_Basic_Desc");
                        }
                        break;
                }

                // Both the rows and their data are cleared, so nothing from the previous menu
                // remains.
                ClearScrollView();
                if ( m_RewardInfolist != null )
                    m_RewardInfolist.Clear();

                if (menutype == (int)NRaidRewardCalMenu.BasicReward)
                {
                    // Builds one row per level from 1 to 50. Each row's minimum and maximum are
                    // both i, so every row covers exactly one level.
                    for (uint i = 1; i <= 50; i++)
                    {
                        GameObject itemRewardObject = AddItemSelf();
                        if (itemRewardObject != null)
                        {
                            UpdateRaidRewardInfo info = new UpdateRaidRewardInfo();

                            info.info = itemRewardObject.GetComponent<NUpdateRaidRewardInfo>();

                            info.rewardData = new NRaidRewardData();
                            info.rewardData.m_RewardType = 3;
                            info.rewardData.m_ValueMin = i;
                            info.rewardData.m_ValueMax = i;

                            info.rewardData.m_ClearRewardData = new NRewardData();
                            info.rewardData.m_ClearRewardData.m_RewardIndex = 110101;

                            NRewardData.NRewardAmountInfo infoAmount = new NRewardData.NRewardAmountInfo();

                            infoAmount.m_ObtainChance = 1.0f;
                            infoAmount.m_RewardObtain = NRewardWay.Event;

                            // The count is round(i * 0.2) + 1. i=1 gives 0.2, which rounds to 0,
                            // for 1. i=3 gives 0.6, for 2. i=13 gives 2.6, for 4. i=50 gives 10,
                            // for 11. Since i*0.2 never lands on .5 for a whole i, the
                            // AwayFromZero mode changes none of these values.
                            float RateScalesValue = i * 0.2f;
                            infoAmount.m_CountMin = System.Convert.ToInt32(System.Math.Round((double)(RateScalesValue), System.MidpointRounding.AwayFromZero)) + 1;
                            infoAmount.m_CountMax = System.Convert.ToInt32(System.Math.Round((double)(RateScalesValue), System.MidpointRounding.AwayFromZero)) + 1;
                            infoAmount.m_Reposit = NRewardReposit.ScalesInven;
                            info.rewardData.m_ClearRewardData.AddReward(infoAmount);

                            m_RewardInfolist.Add(info);
                        }
                    }

                    for (int j = 0; j < m_RewardInfolist.Count; j++)
                    {
                        m_RewardInfolist[j].info.InitRewardInfo(m_RewardInfolist[j].rewardData, menutype);
                    }
                    ResetPosition();
                }
                else
                {
                    if (NDataManager.sm_Instance != null)
                    {
                        NLevelOfDifficulty levelOfDifficulty = NLevelOfDifficulty.Easy;
                        // Uses the selected boss's difficulty when there is one, otherwise Easy.
                        if (NRaidDetailInfo.sm_Instance != null && NRaidDetailInfo.sm_Instance.SelectBoss != null)
                        {
                            levelOfDifficulty = NRaidDetailInfo.sm_Instance.SelectBoss.RaidInfoData.GetLevelOfDifficulty();
                        }

                        // With no reward data for that difficulty no rows are added, so the view
                        // stays empty after the clear above.
                        if (NDataManager.sm_Instance.DATA_RAID_REWARD_MAP.ContainsKey(levelOfDifficulty))
                        {
                            List<NRaidRewardData> RewardDataList = NDataManager.sm_Instance.DATA_RAID_REWARD_MAP[levelOfDifficulty];

                            if (RewardDataList != null)
                            {
                                foreach (var data in RewardDataList)
                                {
                                    if (data != null)
                                    {
                                        GameObject itemRewardObject = AddItemSelf();
                                        if (itemRewardObject != null)
                                        {
                                            UpdateRaidRewardInfo info = new UpdateRaidRewardInfo();

                                            info.info = itemRewardObject.GetComponent<NUpdateRaidRewardInfo>();
                                            info.rewardData = data;
                                            m_RewardInfolist.Add(info);
                                        }
                                    }
                                }
                                }
                            }
                        }

                    for (int j = 0; j < m_RewardInfolist.Count; j++)
                    {
                        m_RewardInfolist[j].info.InitRewardInfo(m_RewardInfolist[j].rewardData, menutype);
                    }
                    ResetPosition();
                }
            }
        }
    }
}
