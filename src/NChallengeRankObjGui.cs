/*
 * Shows one row of a PvP ranking. Assigning PvpUserRankInfo stores the entry and, while the
 * GameObject is active, starts a coroutine that clears the labels and fills in nickname, guild,
 * LP, rank, master card sprite and tier emblems. Rank colour and font sizes come from
 * GetRankFontInfo. Tier and group are recomputed from the entry's LP through NDataManager and
 * NPvpInfo.GetTierNames. OnClick_Visit opens that user's PvP troop unless the nickname matches the
 * local user.
 */
using UnityEngine;
using System.Collections;

public class NChallengeRankObjGui : MonoBehaviour
{
	public UISprite m_SpTitleCard;
	public UILabel m_NickName;
	public UILabel m_GuildName;

	public UILabel m_TireName;
	public UILabel m_PvpPoint;

	public Color   m_DefaultRankFontColor;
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

	// 13.10.02 - 기사단 계급 확인, 메달착용 또는 오픈 전시실 보유자 여부
		
	public NPvpUserRankInfo m_PvpUserRankInfo { get; protected set; }
	public NPvpUserRankInfo PvpUserRankInfo
	{
		get { return m_PvpUserRankInfo; }
		set 
		{
			m_PvpUserRankInfo = value;

			// Unity cannot start a coroutine on an inactive object, so an inactive row keeps its
			// old text until it is assigned again while active.
			if (gameObject.activeSelf == true)
			{
				StartCoroutine(UpdateChallengeRankObjGuiCo());
			}
		}
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public void OnClick_Visit()
	{
		if (NSession.sm_Session != null && m_PvpUserRankInfo != null && m_PvpUserRankInfo.PvPRankingInfo != null)
		{
			// Matching nicknames mean the row is the local player, so a notice is shown instead of
			// a visit.
			if (NUserInstance.sm_Instance != null 
				&& NUserInstance.sm_Instance.m_NickName == m_PvpUserRankInfo.PvPRankingInfo.nick_name)
			{
				NOkMessageBox.OpenMessageBox
				(
					NUtil.Localize("Label_Common_Notify"),
					NUtil.Localize("ERROR_VISIT_MYSELF"),
					null,
					string.Empty
				);

				return;
			}

			// The visit is keyed by user_seq and opens the PvP troop.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Visit(m_PvpUserRankInfo.PvPRankingInfo.user_seq, m_PvpUserRankInfo.PvPRankingInfo.nick_name, TroopType.Troop_Pvp));
		} 
	}

	public void Init()
	{
		if (m_NickName) { m_NickName.text = string.Empty; }
		if (m_GuildName) { m_GuildName.text = string.Empty; }
		if (m_TireName) { m_TireName.text = string.Empty; }
		if (m_PvpPoint) { m_PvpPoint.text = string.Empty; }
		if (m_Rank) { m_Rank.text = string.Empty; }
	}

	IEnumerator UpdateChallengeRankObjGuiCo()
	{
		Init();

		if (m_PvpUserRankInfo == null) yield break;

		if (m_NickName != null)
		{	
			m_NickName.text = m_PvpUserRankInfo.PvPRankingInfo.nick_name;
		}
		if (m_GuildName)
		{
			m_GuildName.text = m_PvpUserRankInfo.PvPRankingInfo.guild_name;
		}
		if (m_TireName != null)
		{
			m_TireName.text = string.Empty;
		}
		
		// 13.10.02 - 최종 포인트로 계산 후 처리
		int point = (int)m_PvpUserRankInfo.PvPRankingInfo.lp_point;

		if (m_PvpPoint)
		{
			m_PvpPoint.text = NUtil.GetMoneyString(point.ToString());
		}

		Color font_color;
		int font_rank_size;
		int font_rank_desc_size;

		// Rank decides colour and font sizes; see GetRankFontInfo for the ranges.
		GetRankFontInfo(m_PvpUserRankInfo.PvpRank, out font_color, out font_rank_size, out font_rank_desc_size);

		if (m_Rank) 
		{
			m_Rank.text = m_PvpUserRankInfo.PvpRank.ToString();
			m_Rank.color = font_color;
			m_Rank.fontSize = font_rank_size;
		}
		if (m_RankDesc)
		{
			m_RankDesc.color = font_color;
			m_RankDesc.fontSize = font_rank_desc_size;
		}

		if (m_RankTable != null)
		{
			m_RankTable.Reposition();
		}

		if (m_SpTitleCard != null && NDataManager.sm_Instance != null)
		{
			NCardData cardData = NDataManager.sm_Instance.FindCardData(m_PvpUserRankInfo.PvPRankingInfo.master_card_index);

			if (cardData != null)
			{
				m_SpTitleCard.atlas = cardData.GetCardAtlas();
				m_SpTitleCard.spriteName = cardData.GetCardSpriteName();
			}
		}

		// 13.10.02 - 기사단 계급, 데이터 포장
		Tier tier = NDataManager.FindPvpTierByLP(m_PvpUserRankInfo.PvPRankingInfo.lp_point);
		TierGroup tierGroup = NDataManager.FindPvpTierGroupByLP(m_PvpUserRankInfo.PvPRankingInfo.lp_point);

		string group_sprite = string.Empty;
		string tier_sprite = string.Empty;

		NPvpInfo.GetTierNames(tierGroup, tier, out group_sprite, out tier_sprite);

		if (m_TireName != null)
		{
			m_TireName.text = NUtil.Localize(string.Format("TierGroup_{0}", tierGroup));
		}

		if (m_GroupEmblem != null)
		{
			m_GroupEmblem.spriteName = group_sprite;
		}
		if (m_TireEmblem != null)
		{
			m_TireEmblem.spriteName = tier_sprite;
		}

		if (m_TireNum != null)
		{
			// 챔피언은 숨김
			if (tierGroup == TierGroup.Champion)
			{
				m_TireNum.text = string.Empty;
			}
			else
			{
				int num = NPvpInfo.ConvertTierNum(tier);

				// A result of 0, e.g. unranked, hides the label while its text is still set.
				m_TireNum.gameObject.SetActive(num != 0);

				m_TireNum.text = num.ToString();
			}
		}

		yield return null;
	}

	/// <summary>
	/// Rank 1 maps to colour slot 0; ranks of 0 or below clamp to slot 0. With three top colours,
	/// rank 3 uses slot 2 and the top sizes, while rank 4 falls back to the default colour and
	/// sizes.
	/// </summary>
	public void GetRankFontInfo(int rank, out Color font_color, out int font_rank_size, out int font_desc_size)
	{
		int rang_index = rank - 1;

		if (rang_index < 0)
		{
			rang_index = 0;
		}

		if (m_TopRankFontColor != null && rang_index < m_TopRankFontColor.Length)
		{
			font_color = m_TopRankFontColor[rang_index];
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
};
