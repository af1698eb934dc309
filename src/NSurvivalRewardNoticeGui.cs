/*
 * Builds the text of a death temple reward notice from one reward table entry and writes it into
 * m_Message. UpdateGui picks out the ruby and diamond amounts, formats the rank bracket in one of
 * three ways, and passes both into the localized notice format.
 */
using UnityEngine;

public class NSurvivalRewardNoticeGui : NGuiBase
{
    public UILabel m_Message;

	public void UpdateGui(NRewardDeathTempleData data)
    {
		// Returns without touching the label when the entry or its reward data is missing.
		if (data == null || data.m_RewardData == null) return;
        int nRuby = 0;
        int nDia = 0;

        // Find returns only the first ruby reward; when there is none the count stays 0, and the
        // diamond lookup below works the same way.
        NRewardData.NRewardBase reward_base = data.m_RewardData.m_Rewards.Find(
                                                        delegate(NRewardData.NRewardBase s)
                                                        {
                                                            return s.Reposit == NRewardReposit.RubyInven;
                                                        });

        if (reward_base != null)
        {
            nRuby = reward_base.GetCount();
        }

        reward_base = data.m_RewardData.m_Rewards.Find(
                                                        delegate(NRewardData.NRewardBase s)
                                                        {
                                                            return s.Reposit == NRewardReposit.DiamondInven;
                                                        });
        if (reward_base != null)
        {
            nDia = reward_base.GetCount();
        }

        string strReward =  string.Empty;
        string strRankReward = string.Empty;

        // Joins the amounts into text such as the ruby name x5 followed by the diamond name x3, or
        // just one part when the other amount is 0.
        if (nRuby > 0)
        {
            strRankReward = string.Format("{0}x{1}", NUtil.Localize("Item_NS_Ruby"), nRuby);
        }

        if (nDia > 0)
        {
            if (string.IsNullOrEmpty(strRankReward))
            {
                strRankReward = string.Format("{0}x{1}", NUtil.Localize("Item_NS_Dia"), nDia);
            }
            else
            {
                strRankReward = string.Format("{0}, {1}x{2}", strRankReward, NUtil.Localize("Item_NS_Dia"), nDia);
            }
        }

        string strRank = string.Empty;

        // Entries with index below 7 show a single rank when min equals max, for example 1, or a
        // range such as 4 to 10; entries from index 7 on always use the death temple range format.
        if (data.m_Index < 7)
        {
            if (data.m_RankMax == data.m_RankMin)
            {
                strRank = string.Format(NUtil.Localize("Format_Rankings"), data.m_RankMin);
            }
            else
            {
                strRank = string.Format(NUtil.Localize("Format_RankingsRange"), data.m_RankMin, data.m_RankMax);
            }
        }
        else
        {
            strRank = string.Format(NUtil.Localize("Format_RankingsRange_DeathTemple"), data.m_RankMin, data.m_RankMax);
        }

        // Both amounts are passed even when they are 0, so the notice format always gets the rank
        // text, the ruby name and count, and the diamond name and count, in that order.
        strReward = string.Format(NUtil.Localize("Message_DeathTower_RewardNotice"), 
                                        strRank,
                                        NUtil.Localize("Item_NS_Ruby"), nRuby,
                                        NUtil.Localize("Item_NS_Dia"), nDia);

        if (m_Message != null)
        {
            m_Message.text = strReward;
        }
    }
}
