/*
 * Displays one row of the death temple reward table: the rank bracket in m_Point and the ruby and
 * diamond amounts in their own labels. Assigning RewardData stores the entry and redraws at once.
 * Indices below 7 use the single-rank-or-range style and the others use the death temple range
 * style. UpdateGui reads the stored entry again on each call, so it can also be called directly to
 * refresh.
 */
using UnityEngine;

public class NSurvivalRewardObjectGui : MonoBehaviour 
{

    public NRewardDeathTempleData m_RewardData = null;
    public UITable m_RankPointTable = null;
    public UILabel m_Rank = null;
    public UILabel m_Point = null;
    public UILabel m_Desc= null;
    public UILabel m_RewardRuby = null;
    public UILabel m_RewardDiamond = null;

    public NRewardDeathTempleData RewardData
    {
        get
        {
            return m_RewardData;
        }
        set
        {
            m_RewardData = value;

            // The assigned value must not be null because its m_Index is read right away; for
            // example index 6 shows ranks, while index 7 uses the death temple format.
            if (m_RewardData.m_Index < 7)
            {
                UpdateGui(true);
            }
            else
            {
                UpdateGui(false);
            }
        }
    }

    private void Start()
    {
    }

    public void UpdateGui( bool rank )
    {
        uint rankmin = 0;
        uint rankmax = 0;
        int ruby = 0;
        int diamond = 0;
        int type = -1;

        // Without an entry the row still shows rank 0 and zero rewards rather than returning
        // early.
        if( m_RewardData != null )
        {
            type = m_RewardData.m_RewardType;
            rankmin = m_RewardData.m_RankMin;
            rankmax = m_RewardData.m_RankMax;
            if (m_RewardData.m_RewardData != null)
            {
                // Only the first ruby and the first diamond reward are read; missing ones stay 0.
                NRewardData.NRewardBase reward_base = m_RewardData.m_RewardData.m_Rewards.Find(
                                                                delegate(NRewardData.NRewardBase s)
                                                                {
                                                                    return s.Reposit == NRewardReposit.RubyInven;
                                                                });

                if (reward_base != null)
                {
                    ruby = reward_base.GetCount();
                }

                reward_base = m_RewardData.m_RewardData.m_Rewards.Find(
                                                                delegate(NRewardData.NRewardBase s)
                                                                {
                                                                    return s.Reposit == NRewardReposit.DiamondInven;
                                                                });
                if (reward_base != null)
                {
                    diamond = reward_base.GetCount();
                }
            }
        }

        if(m_Point)
        {
            string strPoint = string.Empty;

            if (rank)
            {
                // A range is shown only when min is below max, so min 3 and max 3 print the single
                // rank 3, and an inverted pair also falls back to the min value alone.
                if (rankmin < rankmax)
                {
                    strPoint = string.Format(NUtil.Localize("Format_RankingsRange"), rankmin, rankmax);
                }
                else
                {
                    strPoint = string.Format(NUtil.Localize("Format_Rankings"), rankmin);
                }
            }
            else
            {
                strPoint = string.Format(NUtil.Localize("Format_RankingsRange_DeathTemple"), rankmin, rankmax);
            }
            m_Point.text = strPoint;
        }

        if (m_RankPointTable != null)
        {
            // The table is repositioned after the rank text changes so its cells follow the new
            // label size.
            m_RankPointTable.Reposition();
        }

        // Each reward label is optional and skipped when unset; a zero amount is still written.
        if(m_RewardRuby)
        {
            m_RewardRuby.text = string.Format(NUtil.Localize("FormatChallengeRewardRuby"), ruby);
        }
        
        if(m_RewardDiamond)
        {
            m_RewardDiamond.text = string.Format(NUtil.Localize("FormatChallengeRewardDia"), diamond);
        }
    }
}
