/*
 * Displays a help panel for one of three guild reward kinds: attendance, contribution or tax.
 * UpdateRewardData picks the kind, sets the title and shows only the matching section. Attendance
 * reads one reward record by a constant id and writes crystal and flag counts into item views.
 * Contribution and tax both read the shared guild reward map, filtered by m_PointType 0 or 1. They
 * fill a grid by reusing hidden rows before creating new ones, then reposition the grid. Awake and
 * OnDestroy set and clear the static instance so other code can reach the open panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPanelGuildCommonRewardHelpDlg : NGuiBase
{
    /// <summary>
    /// Points at the live panel between Awake and OnDestroy and is null otherwise, so callers must
    /// null-check before calling UpdateRewardData.
    /// </summary>
    public static NPanelGuildCommonRewardHelpDlg sm_Instance = null;
    public GameObject m_Attendence;
    public GameObject m_Contributiveness;
    public GameObject m_Tax;
    public UILabel m_lbTitle;
    public NUpdateItemInfo m_AttendRewardCrystal;
    public NUpdateItemInfo m_AttendRewardGold;
    public NUpdateItemInfo m_AttendRewardFlag;
    public UIGrid m_GridContributiveness;
    public UIGrid m_GridTax;
    /// <summary>
    /// Row prefab used by both the contribution grid and the tax grid; each row is expected to
    /// carry an NGuildRewardObjectGui component.
    /// </summary>
    public GameObject m_ChildPrefab;
    protected virtual void Awake()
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
    /// <summary>
    /// Each call rebuilds the section for the given type from scratch, so it can be called again
    /// with another type on the same panel. A type outside the three cases changes nothing.
    /// </summary>
    public void UpdateRewardData(NGuildRewardType rewardType)
    {
        switch (rewardType)
        {
            case NGuildRewardType.ATTENDENCE:
                {
                    if (m_lbTitle != null)
                    {
                        m_lbTitle.text = NUtil.Localize("Label_Guild_AttendReward");
                    }

                    if (m_Attendence != null)
                    {
                        m_Attendence.SetActive(true);
                    }

                    if (m_Contributiveness != null)
                    {
                        m_Contributiveness.SetActive(false);
                    }

                    if (m_Tax != null)
                    {
                        m_Tax.SetActive(false);
                    }

                    // Attendance counts come from a single reward record whose id is a guild
                    // constant; a missing record or a null reward list leaves the item views as
                    // they were.
                    NRewardData rewardData = NDataManager.sm_Instance.FindRewardData(NConstantsCS.GuildSetting.Guild_Attendence_Reward_Id);
                    if (rewardData != null && rewardData.m_Rewards != null)
                    {
                        for (int i = 0; i < rewardData.m_Rewards.Count; i++)
                        {
                            // Entries with any other repository are skipped, so only crystal and
                            // flag views are written here.
                            switch (rewardData.m_Rewards[i].Reposit)
                            {
                                case NRewardReposit.CrystalInven:
                                    // The Find only confirms that some crystal entry with the
                                    // Event obtain way exists; the count written comes from the
                                    // current entry i. With several crystal entries, each one
                                    // overwrites the view, so the last one in list order is shown.
                                    NRewardData.NRewardBase findGold = rewardData.m_Rewards.Find(s => s.Reposit == NRewardReposit.CrystalInven && s.m_RewardObtain == NRewardWay.Event);
                                    if (findGold != null && m_AttendRewardCrystal != null)
                                    {
                                        m_AttendRewardCrystal.SetItemCount(rewardData.m_Rewards[i].GetCount(NRewardData.NRewardBase.CountType.None));
                                    }
                                    break;
                                case NRewardReposit.FlagInven:
                                    // Same pattern as the crystal case: the lookup gates the
                                    // write, the value comes from entry i, and the last flag entry
                                    // in list order wins.
                                    NRewardData.NRewardBase finFlag = rewardData.m_Rewards.Find(s => s.Reposit == NRewardReposit.FlagInven && s.m_RewardObtain == NRewardWay.Event);
                                    if (finFlag != null && m_AttendRewardFlag != null)
                                    {
                                        m_AttendRewardFlag.SetItemCount(rewardData.m_Rewards[i].GetCount(NRewardData.NRewardBase.CountType.None));
                                    }
                                    break;
                            }
                        }
                    }
                }
                break;
            case NGuildRewardType.CONTRIBUTIVENESS:
                {
                    if (m_lbTitle != null)
                    {
                        m_lbTitle.text = NUtil.Localize("Label_Guild_ContributivenessReward");
                    }

                    if (m_Attendence != null)
                    {
                        m_Attendence.SetActive(false);
                    }

                    if (m_Contributiveness != null)
                    {
                        m_Contributiveness.SetActive(true);
                    }

                    if (m_Tax != null)
                    {
                        m_Tax.SetActive(false);
                    }

                    // Without a contribution grid the section is shown but no rows are built.
                    if (m_GridContributiveness != null)
                    {
                        // Every existing row is hidden first, so rows from an earlier call are
                        // either reused below or stay hidden; none keep stale data on screen.
                        for (int c = 0; c < m_GridContributiveness.transform.childCount; c++)
                        {
                            m_GridContributiveness.transform.GetChild(c).gameObject.SetActive(false);
                        }

                        // The same map feeds the tax grid, and the point type decides which grid a
                        // record goes to.
                        Dictionary<int, NGuildRewardData> guildContributiveDic = NDataManager.sm_Instance.GuildRewardDataMap;
                        if (guildContributiveDic != null)
                        {
                            foreach (KeyValuePair<int, NGuildRewardData> item in guildContributiveDic)
                            {
                                // 기여도 보상
                                if (item.Value.m_PointType != 0)
                                {
                                    // Records of point type 1 belong to the tax grid, and any
                                    // other non-zero type appears in neither grid.
                                    continue;
                                }

                                // Inactive children are reused before new ones are instantiated.
                                // All children are hidden before the loop, so an earlier call's
                                // rows are reused rather than kept.
                                GameObject rewardObj = NGuiBase.GetUnActiveChild<NGuildRewardObjectGui>(m_GridContributiveness.transform);
                                // A null result means every existing row is already in use, so a
                                // new one is instantiated from the prefab under the grid.
                                if (rewardObj == null)
                                {
                                    rewardObj = AddChild(m_GridContributiveness.gameObject, m_ChildPrefab);
                                }

                                // If neither reuse nor creation gave a row, this record is skipped
                                // and the rest still go in.
                                if (rewardObj == null)
                                {
                                    continue;
                                }

                                // A reused row was hidden by the loop above, so it has to be
                                // turned back on before it is filled.
                                rewardObj.SetActive(true);

                                NGuildRewardObjectGui item_gui = rewardObj.GetComponent<NGuildRewardObjectGui>();
                                if (item_gui != null)
                                {
                                    // Setting RewardData is how the row receives its record; the
                                    // row component fills its own labels from it.
                                    item_gui.RewardData = item.Value;
                                }
                            }
                        }

                        // Reposition runs once after all rows are active so the grid lays out only
                        // the visible rows, in dictionary enumeration order.
                        if(m_GridContributiveness != null)
                        {
                            m_GridContributiveness.Reposition();
                        }                            
                    }

                }
                break;
            // Mirrors the contribution case, using the tax section, the tax grid and point type 1.
            case NGuildRewardType.TAX:
                {
                    if (m_lbTitle != null)
                    {
                        m_lbTitle.text = NUtil.Localize("Label_Guild_TaxReward");
                    }

                    if (m_Attendence != null)
                    {
                        m_Attendence.SetActive(false);
                    }

                    if (m_Contributiveness != null)
                    {
                        m_Contributiveness.SetActive(false);
                    }

                    if (m_Tax != null)
                    {
                        m_Tax.SetActive(true);
                    }

                    // Without a tax grid the section is shown but stays empty.
                    if (m_GridTax != null)
                    {
                        for (int c = 0; c < m_GridTax.transform.childCount; c++)
                        {
                            m_GridTax.transform.GetChild(c).gameObject.SetActive(false);
                        }

                        Dictionary<int, NGuildRewardData> guildContributiveDic = NDataManager.sm_Instance.GuildRewardDataMap;
                        if (guildContributiveDic != null)
                        {
                            foreach (KeyValuePair<int, NGuildRewardData> item in guildContributiveDic)
                            {
                                // Only records of point type 1 become tax rows; type 0 goes to the
                                // contribution grid instead.
                                if (item.Value.m_PointType != 1)
                                {
                                    continue;
                                }

                                // Hidden rows are reused before any new prefab instance is added,
                                // as in the contribution grid.
                                GameObject rewardObj = NGuiBase.GetUnActiveChild<NGuildRewardObjectGui>(m_GridTax.transform);
                                if (rewardObj == null)
                                {
                                    rewardObj = AddChild(m_GridTax.gameObject, m_ChildPrefab);
                                }

                                if (rewardObj == null)
                                {
                                    continue;
                                }

                                rewardObj.SetActive(true);

                                NGuildRewardObjectGui item_gui = rewardObj.GetComponent<NGuildRewardObjectGui>();
                                if (item_gui != null)
                                {
                                    item_gui.RewardData = item.Value;
                                }
                            }
                        }

                        // Lays out the active tax rows after all of them are filled.
                        if (m_GridTax != null)
                        {
                            m_GridTax.Reposition();
                        }
                    }
                }
                break;
        }
    }
}
