/*
 * Fills one raid ranking row from a RaidRankingInfo and lets the player visit that ranked user.
 * UpdateGui stores the entry for OnClick_Visit. It shows rank, master card, level, name and guild,
 * and shows damage as a percentage of the boss max HP that NRaidDetailInfo reports for the
 * selected boss.
 */
using UnityEngine;

public class NUpdateRaidRankInfo : MonoBehaviour 
{
    public NUpdateCardInstInfo m_CardInfo = null;
    public UILabel m_lbRank = null;
    public UILabel m_lbLevel = null;
    public UILabel m_lbUserName = null;
    public UILabel m_lbGuild = null;
    public UILabel m_lbScore = null;

    protected RaidRankingInfo m_RaidRankInfo = null;

    public void UpdateGui(RaidRankingInfo info)
    {
        // Kept so that OnClick_Visit can use the user sequence and nick name of the last entry
        // shown.
        m_RaidRankInfo = info;

        if (m_lbRank)
        {
            m_lbRank.text = string.Format(NUtil.Localize("Format_Rankings"), info.rank);
        }

        if (m_CardInfo)
        {
            m_CardInfo.Card_Data = NDataManager.sm_Instance.FindCardData(info.master_card_index);
        }

        if(m_lbLevel)
        {
            // The level is derived from the experience total through the data manager.
            int nLevel = NDataManager.GetUserLevel((int)info.user_exp);
            m_lbLevel.text = string.Format("Lv.{0}", nLevel);
        }

        if(m_lbUserName)
        {
            m_lbUserName.text = info.nick_name;
        }

        if (m_lbGuild)
        {
            m_lbGuild.text = info.guild_name;
        }

        if (m_lbScore)
        {
            if (NRaidDetailInfo.sm_Instance != null)
            {
                int nMaxHP = NRaidDetailInfo.sm_Instance.GetSelectBossMaxHP();

                if (nMaxHP > 0)
                {
                    // Damage is shown as a share of max HP, capped at 100%; for example 3000
                    // damage against 12000 HP gives 25.00%.
                    if (info.damage < nMaxHP)
                    {
                        float score = (info.damage / (float)nMaxHP) * 100f;

                        m_lbScore.text = string.Format("{0:F2}%", score);
                    }
                    else
                    {
                        m_lbScore.text = string.Format("100%");
                    }
                }
                else
                {
                    // A missing detail panel or a max HP of zero or less shows 0%, which also
                    // avoids dividing by zero.
                    m_lbScore.text = string.Format("0%");
                }
            }
            else
            {
                m_lbScore.text = string.Format("0%");
            }
        }
    }

    public void OnClick_Visit()
    {
        if (NSession.sm_Session != null && m_RaidRankInfo != null)
        {
            if (NUserInstance.sm_Instance != null)
            {//방문하려는 유저의 닉네임과 내 닉네임이 같을 시 경고 메세지 띄움 
                if (string.Compare(NUserInstance.sm_Instance.m_NickName, m_RaidRankInfo.nick_name) == 0)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_VISIT_MYSELF"));

                    return;
                }
            }

            // The visit passes the stored user sequence and nick name along with
            // TroopType.Troop_Raid.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Visit( m_RaidRankInfo.user_seq
                ,m_RaidRankInfo.nick_name, TroopType.Troop_Raid));
        }
    }
}
