/*
 * Shows the player's invasion summary from the NInvadeInven singleton: counts, ranks, gold ore
 * stock, tier and search price, plus two countdowns refreshed about once per second. Update drives
 * UpdateTime every frame. UpdateGui fills the other labels and also runs UpdateTime. Both
 * countdowns compare server time, or local time when no session exists, against deadlines held on
 * NInvadeInven. When the gathering deadline passes and storage is not full, this class moves the
 * deadline forward and starts a fresh info request.
 */
using UnityEngine;
using System;

public class NInvadeInfoGui : MonoBehaviour
{
    public UILabel	m_TxInvadeCount;
    public UILabel	m_TxInvadedCount;
    public UILabel	m_TxTotalGatherGoldOreCount;      // 해당 시즌의 획득한 모든 LP.
    public UILabel	m_TxTotalRank;
    public UILabel	m_TxGroupRank;

    public UILabel	m_TxNextGatheringTime;

    public UILabel	m_TxShieldTag;
    public UILabel	m_TxShieldTime;

    public UILabel	m_TxGatherLevel;
    public UILabel	m_TxGoldOreCount;
    public UILabel	m_TxMiningCount;
    public UILabel	m_TxTier;

    public UILabel m_TxTierPoint;
    public UISprite m_SpGroupEmblem;
    public UISprite m_SpTierEmblem;
    public UILabel m_TxTireNum;

    public UILabel m_TxSearchPrice;

    /// <summary>
    /// Each countdown has a flag that keeps it running and an accumulator of unscaled seconds. The
    /// accumulator limits label refreshes to about once per second, and unscaled time keeps it
    /// advancing when the time scale is changed or set to zero.
    /// </summary>
    protected bool m_DoShieldTime;
    protected float m_ProcShieldTime;
    protected bool m_DoNextGatherTime;
    protected float m_ProcNextGatherTime;

    /// <summary>
    /// Both countdowns start armed with empty accumulators, so the first check in Update waits
    /// until a full second has accumulated.
    /// </summary>
    void Start()
    {
        m_DoShieldTime = true;
        m_ProcShieldTime = 0;
        m_DoNextGatherTime = true;
        m_ProcNextGatherTime = 0;
    }
    void Update()
    {
        UpdateTime();
    }

    private void UpdateTime()
    {
        if (m_DoShieldTime == true)
        {
            m_ProcShieldTime += NUtil.UnscaledDeltaTime();
            if (m_ProcShieldTime >= 1.0f)
            {
                // The server clock is preferred so the countdown is measured against the same
                // clock as the deadline; local time is used only without a session.
                DateTime dtCur = NSession.sm_Session != null? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
                if (dtCur < NInvadeInven.sm_Instance.m_ShieldTime)
                {
                    // While the shield lasts the accumulator is reset, so the remaining time is
                    // redrawn roughly every second.
                    m_DoShieldTime = true;
                    m_ProcShieldTime = 0;

                    if (m_TxShieldTag != null)
                    {
                        m_TxShieldTag.text = "보호막 시간";
                    }

                    if (m_TxShieldTime)
                    {
                        m_TxShieldTime.text = NUtil.GetTimeString(NInvadeInven.sm_Instance.m_ShieldTime - dtCur);
                    }
                }
                else
                {
                    // Once the shield has expired the flag turns off and this block stops running;
                    // nothing in this class sets it back to true after Start.
                    m_DoShieldTime = false;

                    if (m_TxShieldTag != null)
                    {
                        m_TxShieldTag.text = "[ff0000]침략 상태";
                    }

                    if (m_TxShieldTime)
                    {
                        m_TxShieldTime.text = string.Empty;
                    }
                }
            }
        }

        if (m_DoNextGatherTime == true)
        {
            m_ProcNextGatherTime += NUtil.UnscaledDeltaTime();
            if (m_ProcNextGatherTime >= 1.0f)
            {
                DateTime dtCur = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
                if (dtCur < NInvadeInven.sm_Instance.m_NextGatheringTime)
                {
                    m_DoNextGatherTime = true;
                    m_ProcNextGatherTime = 0;
                    if (m_TxNextGatheringTime)
                    {
                        m_TxNextGatheringTime.text = NUtil.GetTimeString(NInvadeInven.sm_Instance.m_NextGatheringTime - dtCur);
                    }
                }
                else
                {
                    // The accumulator is not reset in this branch, so while storage is full the
                    // check repeats on every frame until the ore count or the deadline changes.
                    if (NInvadeInven.sm_Instance != null)
                    {
                        // A new gathering cycle is scheduled only while ore is below storage
                        // capacity. The deadline moves MINING_MINUTE minutes past now, which sends
                        // the next frames back into the countdown branch above.
                        if (NInvadeInven.sm_Instance.m_Gold_Ore < NInvadeInven.sm_Instance.GetGoldOreStorageMax())
                        {
                            NInvadeInven.sm_Instance.m_NextGatheringTime = dtCur.AddMinutes(NConstantsCS.InvadeDefine.MINING_MINUTE);
                            if (NSession.sm_Session)
                            {
                                NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_InvadeInfo() );
                            }
                        }
                    }
                }
            }
        }
    }

    public void UpdateGui()
    {
        if (NInvadeInven.sm_Instance == null)
            return;

        // UpdateTime runs here too, so the countdown labels are refreshed whenever the rest of the
        // panel is refreshed.
        UpdateTime();

        if (m_TxInvadeCount != null)
            m_TxInvadeCount.text = NInvadeInven.sm_Instance.m_Invade_cnt.ToString();

        if (m_TxInvadedCount != null)
            m_TxInvadedCount.text = NInvadeInven.sm_Instance.m_Invaded_cnt.ToString();

        if (m_TxTotalGatherGoldOreCount != null)
        {
            m_TxTotalGatherGoldOreCount.text = NUtil.GetMoneyString(NInvadeInven.sm_Instance.m_TotalGatherGoldOreCount.ToString());
        }

        if (m_TxMiningCount != null)
            m_TxMiningCount.text = string.Format("{0}/{1}", NInvadeInven.sm_Instance.m_MiningCount, NConstantsCS.InvadeDefine.MAX_MINING_PER_DAY);

        if (m_TxGatherLevel != null)
            m_TxGatherLevel.text = string.Format("Lv.{0}", NInvadeInven.sm_Instance.m_MineEnhance);

        if (m_TxGoldOreCount != null)
            m_TxGoldOreCount.text = string.Format("{0}/{1}", NUtil.GetMoneyString(NInvadeInven.sm_Instance.m_Gold_Ore.ToString()), NUtil.GetMoneyString(NInvadeInven.sm_Instance.GetGoldOreStorageMax().ToString()));

        if (m_TxTotalRank != null)
            m_TxTotalRank.text = NInvadeInven.sm_Instance.m_My_rank.ToString();

        if (m_TxGroupRank != null)
            m_TxGroupRank.text = NInvadeInven.sm_Instance.m_My_tier_rank.ToString();


        // Tier and tier group are both derived from the season's accumulated gold ore, and the
        // same value fills the tier-point label.
        uint lp = NInvadeInven.sm_Instance.m_TotalGatherGoldOreCount;
        Tier tier = NDataManager.FindInvadeTierByLP(lp);
        TierGroup tierGroup = NDataManager.FindInvadeTierGroupByLP(lp);

        string tierGroupName = string.Empty;
        string tierName = string.Empty;
        NInvadeInven.GetTierNames(tierGroup, tier, out tierGroupName, out tierName);

        if (m_SpTierEmblem != null)
            m_SpTierEmblem.spriteName = tierGroupName;

        if (m_TxTireNum != null)
        {
            // Champion shows no tier number. For other groups the number comes from
            // ConvertTierNum, and a result of 0 hides the label.
            if ( tierGroup == TierGroup.Champion )
            {
                m_TxTireNum.text = string.Empty;
            }
            else
            {
                int tierNum = NInvadeInven.ConvertTierNum(tier);
                m_TxTireNum.gameObject.SetActive(tierNum != 0);
                m_TxTireNum.text = tierNum.ToString();
            }
        }


        if (m_TxTierPoint != null)
            m_TxTierPoint.text = NUtil.GetMoneyString(lp.ToString());

        // The localization key is built from the enum member's name; for example,
        // TierGroup.Champion gives TierGroup_Champion.
        if (m_TxTier != null)
            m_TxTier.text = NUtil.Localize(string.Format("TierGroup_{0}", tierGroup));

        // The displayed price stays 0 unless the inventory reports the search state.
        int searchPrice = 0;
        if (NInvadeInven.sm_Instance.IsSearchState() && NInvadeInven.sm_Instance != null)
        {
            searchPrice = NInvadeInven.sm_Instance.GetSearchPrice();
        }
        if (m_TxSearchPrice != null)
            m_TxSearchPrice.text = NUtil.GetMoneyString(searchPrice.ToString());
    }
}
