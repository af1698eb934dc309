/*
 * One row of a survival ranking list. Assigning SurvivalUserRankInfo stores the entry and, if the
 * object is active, runs a coroutine that clears the labels and then fills nickname, guild, point
 * total, rank, title card sprite and tier emblems. Rank colour and font sizes come from
 * GetRankFontInfo, and the tier is derived from death_point. OnClick_Visit opens the ranked
 * player's page unless the nickname matches the local player.
 */
using System.Collections;
using UnityEngine;

public class NSurvivalRankObjGui : MonoBehaviour {
    public UISprite m_SpTitleCard;
    public UILabel m_NickName;
    public UILabel m_GuildName;
    public UILabel m_TireName;
    public UILabel m_PvpPoint;
    public Color m_DefaultRankFontColor;
    public Color[] m_TopRankFontColor;
    public UITable m_RankTable;
    public UILabel m_Rank;
    public UILabel m_RankDesc;
    public UISprite m_GroupEmblem;
    public UISprite m_TireEmblem;
    public UILabel m_TireNum;
    public int m_DefaultRankFontSize = 24;
    public int m_TopRankFontSize = 24;
    public int m_DefaultRankDescFontSize = 24;
    public int m_TopRankDescFontSize = 24;

    /// <summary>
    /// The setter is protected; outside code assigns through SurvivalUserRankInfo, which also
    /// redraws.
    /// </summary>
    public NSurvivalUserRankInfo m_SurvivalUserRankInfo { get; protected set; }

    public NSurvivalUserRankInfo SurvivalUserRankInfo {
        get {
            return m_SurvivalUserRankInfo;
        }
        set {
            m_SurvivalUserRankInfo = value;
            // An inactive row is not redrawn when the entry is assigned.
            if (gameObject.activeSelf) {
                StartCoroutine(UpdateChallengeRankObjGuiCo());
            }
        }
    }

	public void OnClick_Visit() {
        if (NSession.sm_Session != null && m_SurvivalUserRankInfo != null && m_SurvivalUserRankInfo.PvPRankingInfo != null) {
            // Rows for the local player are detected by comparing nicknames.
            if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_NickName == m_SurvivalUserRankInfo.PvPRankingInfo.nick_name) {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_VISIT_MYSELF"), null, string.Empty);
                return;
            }
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Visit(m_SurvivalUserRankInfo.PvPRankingInfo.user_seq, m_SurvivalUserRankInfo.PvPRankingInfo.nick_name, TroopType.Troop_Pvp));
        }
    }

    public void Init() {
        if (m_NickName) {
            m_NickName.text = string.Empty;
        }
        if (m_GuildName) {
            m_GuildName.text = string.Empty;
        }
        if (m_TireName) {
            m_TireName.text = string.Empty;
        }
        if (m_PvpPoint) {
            m_PvpPoint.text = string.Empty;
        }
        if (m_Rank) {
            m_Rank.text = string.Empty;
        }
    }

    IEnumerator UpdateChallengeRankObjGuiCo() {
        // Labels are cleared first, so a null entry leaves a blank row.
        Init();

        if (m_SurvivalUserRankInfo == null) {
            yield break;
        }
        if (m_NickName != null) {
            m_NickName.text = m_SurvivalUserRankInfo.PvPRankingInfo.nick_name;
        }

        if (m_GuildName) {
            m_GuildName.text = m_SurvivalUserRankInfo.PvPRankingInfo.guild_name;
        }

        if (m_TireName != null) {
            m_TireName.text = string.Empty;
        }
        // death_point is cast to int before being formatted as a money string.
        int point = (int)m_SurvivalUserRankInfo.PvPRankingInfo.death_point;
        if (m_PvpPoint) {
            m_PvpPoint.text = NUtil.GetMoneyString(point.ToString());
        }
        Color font_color;
        int font_rank_size;
        int font_rank_desc_size;

        GetRankFontInfo(m_SurvivalUserRankInfo.PvpRank, out font_color, out font_rank_size, out font_rank_desc_size);
        if (m_Rank) {
            m_Rank.text = m_SurvivalUserRankInfo.PvpRank.ToString();
            m_Rank.color = font_color;
            m_Rank.fontSize = font_rank_size;
        }
        if (m_RankDesc) {
            m_RankDesc.color = font_color;
            m_RankDesc.fontSize = font_rank_desc_size;
        }

        if (m_RankTable != null) {
            // Repositioning runs after the rank text and font sizes change.
            m_RankTable.Reposition();
        }

        if (m_SpTitleCard != null && NDataManager.sm_Instance != null) {
            NCardData data = NDataManager.sm_Instance.FindCardData(m_SurvivalUserRankInfo.PvPRankingInfo.master_card_index);
            if (data != null) {
                m_SpTitleCard.atlas = data.GetCardAtlas();
                m_SpTitleCard.spriteName = data.GetCardSpriteName();
            }
        }

        Tier tier = NDataManager.FindDeathTempleTierByLP(m_SurvivalUserRankInfo.PvPRankingInfo.death_point);
        TierGroup group = NDataManager.FindDeathTempleTierGroupByLP(m_SurvivalUserRankInfo.PvPRankingInfo.death_point);
        string group_sprite = string.Empty;
        string tier_sprite = string.Empty;
        NPvpInfo.GetTierNames(group, tier, out group_sprite, out tier_sprite);
        if (m_TireName != null) {
            m_TireName.text = NUtil.Localize(string.Format("TierGroup_{0}", group));
        }
        if (m_GroupEmblem != null) {
            m_GroupEmblem.spriteName = group_sprite;
        }

        if (m_TireEmblem != null) {
            m_TireEmblem.spriteName = tier_sprite;
        }

        if (m_TireNum != null) {
            if (group == TierGroup.Champion) {
                m_TireNum.text = string.Empty;
            }
            else {
                int tier_num_byte = NPvpInfo.ConvertTierNum(tier);
                m_TireNum.gameObject.SetActive(!(tier_num_byte == 0));
                m_TireNum.text = tier_num_byte.ToString();
            }
        }
        // The whole body runs in the first frame; the single yield comes at the end.
        yield return null;
    }
    public void GetRankFontInfo(int rank, out Color font_color, out int font_rank_size, out int font_desc_size) {        
        // Rank 1 maps to index 0; zero or negative ranks clamp to 0 and get the first top colour.
        // With three top colours, rank 4 gives index 3 and falls back to the defaults.
        int rank_index = rank - 1;
        if (rank_index < 0) {
            rank_index = 0;
        }
        if (m_TopRankFontColor != null && rank_index < m_TopRankFontColor.Length) {
            font_color = m_TopRankFontColor[rank_index];
            font_rank_size = m_TopRankFontSize;
            font_desc_size = m_TopRankDescFontSize;
            return;
        }
        font_color = m_DefaultRankFontColor;
        font_rank_size = m_DefaultRankFontSize;
        font_desc_size = m_DefaultRankDescFontSize;
    }
}
