/*
 * Shows one row of a guild reward table: the rank or rank range and the gold or ruby amount looked
 * up from the reward data, plus selected and already-rewarded marks. Assigning RewardData redraws
 * with both flags false, so callers that want the marks call UpdateGui again with them.
 */
using UnityEngine;

public class NGuildRewardObjectGui : MonoBehaviour
{
    public NGuildRewardData m_RewardData = null;
    public UILabel m_Rank = null;
    public UILabel m_Reward = null;
    public GameObject m_SelectMark = null;
    public GameObject m_Rewarded = null;


    /// <summary>
    /// Setting this property always redraws, which clears the select and rewarded marks.
    /// </summary>
    [HideInInspector]
    public NGuildRewardData RewardData
    {
        get { return m_RewardData; }
        set 
        { 
            m_RewardData = value;
            this.UpdateGui();
        }
    }

	// Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// The rewarded mark shows only when Select is also true, so Rewarded alone has no visible
    /// effect.
    /// </summary>
    public void UpdateGui(bool Select = false, bool Rewarded = false)
    {
        uint tRankMin = 0;
        uint tRankMax = 0;
        int tRubyCount = 0;
        int tGoldCount = 0;

        if (m_SelectMark != null)
            m_SelectMark.SetActive(Select);

        if (m_Rewarded != null)
            m_Rewarded.SetActive(Select && Rewarded);

        if (m_RewardData != null)
        {
            tRankMin = (uint)m_RewardData.m_RankMin;
            tRankMax = (uint)m_RewardData.m_RankMax;
            // A reward id of zero or less leaves both counts at zero, and the reward label then
            // keeps whatever text it had before.
            if (m_RewardData.m_RewardId > 0)
            {
                NRewardData tRewardData = NDataManager.sm_Instance.FindRewardData(m_RewardData.m_RewardId);
                NRewardData.NRewardBase tGold = tRewardData.m_Rewards.Find(delegate(NRewardData.NRewardBase tFindReward)
                {
                    return tFindReward.Reposit == NRewardReposit.GoldInven;
                });
                if (tGold != null)
                    tGoldCount = tGold.GetCount();

                NRewardData.NRewardBase tRuby = tRewardData.m_Rewards.Find(delegate(NRewardData.NRewardBase tFindReward)
                {
                    return tFindReward.Reposit == NRewardReposit.RubyInven;
                });
                if (tRuby != null)
                    tRubyCount = tRuby.GetCount();
            }
        }

        if(m_Rank != null)
        {
            string tRankText = string.Empty;
            // Example: min 4 and max 10 use the range format with 4 and 10; min 1 and max 1, or a
            // max below the min, use the single-rank format with the min.
            if (tRankMin < tRankMax)
                tRankText = string.Format(NUtil.Localize("Format_RankingsRange"), tRankMin, tRankMax);
            else
                tRankText = string.Format(NUtil.Localize("Format_Rankings"), tRankMin);

            m_Rank.text = tRankText;
        }

        if (m_Reward)
        {
            // Gold takes priority over ruby; when both are present only gold is shown.
            if (tGoldCount > 0)
                m_Reward.text = string.Format(NUtil.Localize("Fomat_Reward_RewardGold"), NUtil.GetMoneyString(tGoldCount.ToString()));
            else if (tRubyCount > 0)
                m_Reward.text = string.Format(NUtil.Localize("Fomat_Reward_RewardRuby"), tRubyCount);
        }
    }
}
