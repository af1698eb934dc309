/*
 * Fills one row of the invasion ranking list from a NetInvadeRankInfo record. Setting NetRankInfo
 * stores the record and at once calls UpdateRankInfo, which writes the rank, title card, nickname,
 * guild, ore amount and tier emblems into whichever widgets are assigned. GetRankFontInfo chooses
 * top-rank or default styling for the rank and description labels.
 */
using UnityEngine;
public class NInvadeRankObjGui : MonoBehaviour
{
    public UISprite m_SpTitleCard = null; //    호칭카드 스프라이트
    public UILabel m_NickName = null; //    사용자 닉네임
    public UILabel m_GuildName = null; //    길드 이름
    public UILabel m_GoldOreName = null; //    광석 이름
    public UILabel m_GoldOre = null; //    광석 수량
    public Color m_DefaultRankFontColor;
    //    기본 랭킹 폰트 색상
    public Color[] m_TopRankFontColor = null;
    //    특정 랭킹 폰트 색상
    //    특정 이상의 랭킹에 사용된다.
    public int m_DefaultRankFontSize = 24;
    //    기본 랭킹 폰트 사이즈
    public int m_DefaultRankDescFontSize = 24;
    //    기본 랭킹 표현 폰트 사이즈
    public int m_TopRankFontSize = 24;
    //    특별 랭킹 폰트 사이즈
    //    특정 이상의 랭킹에 사용된다.
    public int m_TopRankDescFontSize = 24;
    //    특별 랭킹 표현 폰트 사이즈
    public UITable m_RankTable = null; //    랭킹, 표현 폰트를 정렬한다.
    public UILabel m_Rank = null; //    순위
    public UILabel m_RankDesc = null; //    명예 표현
    public UISprite m_GroupEmblem = null; //    티어 그룹 엠블럼
    public UISprite m_TireEmblem = null; //    티어 엠블럼
    public UILabel m_TireNum = null; //    티어 넘버
    private NetInvadeRankInfo m_NetRankInfo = null;
    //    랭킹 정보
    public NetInvadeRankInfo NetRankInfo { get { return m_NetRankInfo; } set { m_NetRankInfo = value; UpdateRankInfo(); } }
    public void UpdateRankInfo()
    {
        if (m_NetRankInfo == null) return;
        //    랭킹 업데이트
        if (m_Rank != null && m_RankDesc != null && m_RankTable != null)
        {
            Color rank_font_color;
            int rank_font_size;
            int rank_desc_font_size;
            // The cast is only for the style lookup; the label text comes from the uncast rank
            // value.
            GetRankFontInfo((int)m_NetRankInfo.rank, out rank_font_color, out rank_font_size, out rank_desc_font_size);
            m_Rank.text = m_NetRankInfo.rank.ToString();
            m_Rank.color = rank_font_color;
            m_Rank.fontSize = rank_font_size;
            m_RankDesc.color
               = rank_font_color;
            m_RankDesc.fontSize = rank_desc_font_size;
            // Changing font sizes changes label widths, so the table is laid out again after both
            // labels are restyled.
            m_RankTable.Reposition();
        }
        //    호칭 카드 업데이트
        if (m_SpTitleCard != null)
        {
            // If the data manager or the card data is missing, the title card keeps its previous
            // sprite.
            if (NDataManager.sm_Instance != null)
            {
                NCardData title_card_data = NDataManager.sm_Instance.FindCardData(m_NetRankInfo.master_card_index);
                if (title_card_data != null)
                {
                    m_SpTitleCard.atlas = title_card_data.GetCardAtlas();
                    m_SpTitleCard.spriteName = title_card_data.GetCardSpriteName();
                }
            }
        }
        //    유저 정보 업데이트
        if (m_NickName != null && m_GuildName != null)
        {
            m_NickName.text = m_NetRankInfo.nick_name;
            m_GuildName.text = m_NetRankInfo.guild_name;
        }
        //    광석 정보 업데이트
        if (m_GoldOreName != null && m_GoldOre != null)
        {
            // The amount shown is re_point, the same value that selects the tier below.
            m_GoldOre.text = NUtil.GetMoneyString(m_NetRankInfo.re_point.ToString());
        }
        //    티어 정보 업데이트
        Tier tier_data = NDataManager.FindInvadeTierByLP(m_NetRankInfo.re_point);
        TierGroup tier_group = NDataManager.FindInvadeTierGroupByLP(m_NetRankInfo.re_point);
        string group_emblem = string.Empty;
        string tier_emblem = string.Empty;
        NInvadeInven.GetTierNames(tier_group, tier_data, out group_emblem, out tier_emblem);
        if (m_GroupEmblem != null)
        {
            m_GroupEmblem.spriteName = group_emblem;
        }
        if (m_TireEmblem != null)
        {
            m_TireEmblem.spriteName = tier_emblem;
        }
        if (m_TireNum != null)
        {
            // Champion rows show no tier number; other rows hide the number label when the
            // converted number is 0, though its text is still set.
            if (tier_group == TierGroup.Champion)
            {
                m_TireNum.text = string.Empty;
            }
            else
            {
                int tire_num = NInvadeInven.ConvertTierNum(tier_data);
                m_TireNum.gameObject.SetActive(tire_num != 0);
                m_TireNum.text = tire_num.ToString();
            }
        }
    }
    /// <summary>
    /// The index is rank minus one, clamped at 0, so rank 0 or below is styled like rank 1. With
    /// three top colours, rank 2 gives index 1 and uses colour [1] with the top sizes, while rank 5
    /// gives index 4 and falls to the defaults; a null array always gives the defaults.
    /// </summary>
    private void GetRankFontInfo(int rank, out Color font_color, out int
    font_rank_size, out int font_desc_size)
    {
        int index = rank - 1;
        if (index < 0) index = 0;
        if (m_TopRankFontColor != null && index < m_TopRankFontColor.Length)
        {
            font_color = m_TopRankFontColor[index];
            font_rank_size = m_TopRankFontSize;
            font_desc_size = m_TopRankDescFontSize;
        }
        else
        {
            font_color = m_DefaultRankFontColor;
            font_rank_size = m_DefaultRankFontSize;
            font_desc_size = m_DefaultRankDescFontSize;
        }
    }
}
