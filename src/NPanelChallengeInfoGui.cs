/*
 * Drives the main challenge (PvP) screen and defines two small PvP data holders. UpdateGui reads
 * the player's PvP record from NChallengeInven to fill ranks, win rate, win/loss, streak, point,
 * tier name, emblems and tier number; it also restarts the season countdown coroutine and asks
 * NCardTroopInven for PvP troop info. UpdateGuiByTroopsInfo fills the deck icons from the first
 * PvP troop, and UpdateTimer refreshes the remaining season time each second. When the record is
 * missing, every value falls back to zero or empty and both ranks show the outside-rankings text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// Challenge Info Main View
public class NChallengeInfoGui : NGuiBase
{
	#region public 변수
	public static NChallengeInfoGui sm_Instance;

	public GameObject m_objIcon;
	public GameObject[] m_wgtIcon;
	/// <summary>
	/// One card view per icon slot, created on the first troop refresh and reused afterwards.
	/// </summary>
	protected List<NUpdateCardInstInfo> m_ChallengeCardInfo;

	public UILabel		m_txOverallRankings;
	public UILabel		m_txTierRankings;
	public UILabel		m_txWinningRate;
	public UILabel		m_txWinLose;
	public UILabel		m_txWinningStreak;

	public GameObject	m_SeasonTimerGroup;
	public UILabel		m_txEndSeasonTime;
	public UISlider		m_SliderTime;

	public GameObject	m_NoneSeasonGroup;

	public UILabel		m_txTier;
    
	public UILabel m_txTierPoint;
	public UISprite m_GroupEmblem;
	public UISprite m_TierEmblem;
	public UILabel m_TireNum;
    public GameObject m_NewRewardMark;
    #endregion

	/// <summary>
	/// Handle of the running countdown, kept so UpdateGui can stop it before starting another;
	/// UpdateTimer clears it when it finishes.
	/// </summary>
	IEnumerator m_UpdateTimer;
	#region Unity_Event

	private void Awake()
	{
		sm_Instance = this;
		m_ChallengeCardInfo = new List<NUpdateCardInstInfo>();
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
	#endregion

	public void UpdateGui()
	{
		if(NCardTroopInven.sm_Instance!=null)
		{
			// When the request returns false, the deck icons are refreshed at once from the troop
			// data already held.
			if (NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Pvp) == false)
			{
				// try updating here because the teamformation is not updated.
				UpdateGuiByTroopsInfo();
			}

		}
		long		ullOverallRank = 0;
		long		ullRegionRank = 0;
		uint		nWinCount = 0;
		uint		nLoseCount = 0;
		uint		nWinningStreakCount = 0;
		uint		nLossStreakCount = 0;
		uint		nRankingPoint = 0;
		string		txOutText = string.Empty;
		string		TierGroupName = string.Empty;
		string		TierName = string.Empty;
		Tier		tier = Tier.None ;
		uint		nPlayCount = 0;

		bool hasSeasonReward = false;

		if (NChallengeInven.sm_Instance != null && NChallengeInven.sm_Instance.m_PvpInfo != null)
		{
			tier = NChallengeInven.sm_Instance.m_PvpInfo.PvpTier;
			NPvpInfo.GetTierNames(NChallengeInven.sm_Instance.m_PvpInfo.PvpTierGroup, tier, out TierGroupName, out TierName);
			nWinCount = NChallengeInven.sm_Instance.m_PvpInfo.m_WinCount;
			nLoseCount = NChallengeInven.sm_Instance.m_PvpInfo.m_LoseCount;
			nWinningStreakCount = NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveWinCount;
			nLossStreakCount = NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveLoseCount;
			nRankingPoint = NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint;
			txOutText = NUtil.Localize(string.Format("TierGroup_{0}", NChallengeInven.sm_Instance.m_PvpInfo.PvpTierGroup));
			nPlayCount = NChallengeInven.sm_Instance.m_PvpInfo.TotlaGameCount;

		    hasSeasonReward = NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonRewardId > 1;

			ullOverallRank = NChallengeInven.sm_Instance.m_PvpInfo.m_PvpOverallRank;
			ullRegionRank = NChallengeInven.sm_Instance.m_PvpInfo.m_PvpTireRank;
		}

		if (m_NewRewardMark)
		    m_NewRewardMark.SetActive(hasSeasonReward);

	 	// Only one countdown runs at a time: a running one is stopped and a new one started.
	 	if(m_UpdateTimer != null)
		{
			StopCoroutine(m_UpdateTimer);
		}
		m_UpdateTimer = UpdateTimer();
		StartCoroutine(m_UpdateTimer);

		// Overall Ranking
		if (m_txOverallRankings != null)
		{
			if(ullOverallRank == 0)
			{
				m_txOverallRankings.text = NUtil.Localize("TagOutsideRankings");
			}
			else
			{
				m_txOverallRankings.text = string.Format(NUtil.Localize("Format_Rankings"), ullOverallRank);
			}
		}
		// Ranking by area
		if (m_txTierRankings != null)
		{
			if (ullRegionRank == 0)
			{
				m_txTierRankings.text = NUtil.Localize("TagOutsideRankings");
			}
			else
			{
				m_txTierRankings.text = string.Format(NUtil.Localize("Format_Rankings"), ullRegionRank);
			}
		}
		// victory
		if (m_txWinningRate != null)
		{
			// Win rate uses the total game count, not wins plus losses: 7 wins in 20 games gives
			// 0.35, shown as 35.0%.
			float fWinningRate = (nWinCount != 0) && (nPlayCount != 0)	? nWinCount / (float)nPlayCount : 0;

			if (fWinningRate > 0f)
			{
				m_txWinningRate.text = string.Format("{0:0.0}%", fWinningRate * 100f);
			}
			else
			{
				m_txWinningRate.text = "0%";
			}
		}
		// Victory / defeat
		if (m_txWinLose != null)
		{
			m_txWinLose.text = string.Format(NUtil.Localize("Format_WinLose"), nWinCount, nLoseCount);
		} 
		// Winning streak
		if (m_txWinningStreak != null)
		{
			m_txWinningStreak.text = string.Format(NUtil.Localize("FormatWinningStreak"), nWinningStreakCount);
		}
		// Battle Rating
		if (m_txTierPoint != null)
		{
			m_txTierPoint.text = nRankingPoint.ToString();
		}
		// Class
		if (m_txTier != null)
		{
			m_txTier.text = txOutText;
		}

		if (m_GroupEmblem != null)
		{
            m_GroupEmblem.spriteName = TierGroupName;
        }

		if (m_TierEmblem != null)
		{
            m_TierEmblem.spriteName = TierName;
		}
		if (m_TireNum != null)
		{
			// The Champion tier group shows no tier number; otherwise a tier number of 0 hides the
			// label.
			if(NChallengeInven.sm_Instance != null && NChallengeInven.sm_Instance.m_PvpInfo != null
				 && NChallengeInven.sm_Instance.m_PvpInfo.PvpTierGroup == TierGroup.Champion)
			{
				m_TireNum.text = string.Empty;
			}
			else
			{
				var num = NPvpInfo.ConvertTierNum(tier);
				m_TireNum.gameObject.SetActive(num != 0);
				m_TireNum.text = num.ToString();
			}
		}
	}

	public void UpdateGuiByTroopsInfo()
	{
		if(NCardTroopInven.sm_Instance == null || NCardTroopInven.sm_Instance.TroopDic == null)
			return;

		// Icons are created only while the list is empty: one clone of m_objIcon goes under each
		// m_wgtIcon parent and stays hidden until a card fills it. Only clones with
		// NUpdateCardInstInfo join the list.
		if (m_ChallengeCardInfo.Count == 0 && m_wgtIcon != null && m_objIcon != null )
		{
			for (int i = 0; i < m_wgtIcon.Length; ++i)
			{
				var go = AddChild(m_wgtIcon[i], m_objIcon);

				if (go != null)
				{
					var info = go.GetComponent<NUpdateCardInstInfo>();
					if (info != null)
					{
						m_ChallengeCardInfo.Add(info);
					}
					go.SetActive(false);
				}
			}
		}

		var CardInstList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList (TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);

		if (CardInstList != null && m_ChallengeCardInfo != null)
		{
			for (int i = 0; i < m_ChallengeCardInfo.Count; ++ i)
			{
				// List index i shows the card in slot i + 1 of the first PvP troop; an icon with
				// no matching card keeps its previous state.
				int target_slot = i + 1;

				var Instance = CardInstList.Find(s => s.GetDeckSlotPos(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1) == target_slot);

				if (Instance != null)
				{
					m_ChallengeCardInfo[i].gameObject.SetActive(true);
					m_ChallengeCardInfo[i].Card_Inst = Instance;
				}
			}
		}
	}

	IEnumerator UpdateTimer()
	{
		if(NChallengeInven.sm_Instance != null && NChallengeInven.sm_Instance.m_PvpInfo != null)
		{
			if (m_txEndSeasonTime != null) { m_txEndSeasonTime.text = string.Empty; }
			if (m_SliderTime != null) { m_SliderTime.value = 0; }
			// m_PvpInfo is checked for null above, as in UpdateGui.
			if (m_NoneSeasonGroup != null) { m_NoneSeasonGroup.SetActive(!NChallengeInven.sm_Instance.m_PvpInfo.IsSeason); }
			if (m_SeasonTimerGroup != null) { m_SeasonTimerGroup.SetActive(NChallengeInven.sm_Instance.m_PvpInfo.IsSeason); }

			// The loop re-reads the season flag each second, so it ends by itself when the season
			// closes and then clears the text and slider.
			while (NChallengeInven.sm_Instance.m_PvpInfo.IsSeason)
			{
				DateTime start = NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonStartTime;
				DateTime end = NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonEndTime;
				// Server time is used when a session exists, local time otherwise.
				DateTime current = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

				TimeSpan season_duration = end - start;
				TimeSpan current_value = end - current;

				// The slider shows the share of the season still left: in a 10-day season with 4
				// days remaining it reads 0.4.
				float fTimeValue = (float)(current_value.TotalSeconds / season_duration.TotalSeconds);

				if (m_txEndSeasonTime != null)
				{
					m_txEndSeasonTime.text = string.Format(NUtil.Localize("Format_Remaind"), NEncoder.TimeToString(current_value));
				}

				if (m_SliderTime != null)
				{
					m_SliderTime.value = fTimeValue;
				}

				yield return new WaitForSeconds(1f);
			}

			if (m_txEndSeasonTime != null) { m_txEndSeasonTime.text = string.Empty; }
			if (m_SliderTime != null) { m_SliderTime.value = 0; }
		}

		// Cleared here so a later UpdateGui does not try to stop a finished coroutine.
		m_UpdateTimer = null;
	}
}

/// <summary>
/// Wraps one ranking record from the network and exposes its rank as an int.
/// </summary>
public class NPvpUserRankInfo
{
	NetPvpRankingInfo _PvPRankingInfo;

	public NPvpUserRankInfo(NetPvpRankingInfo info)
	{
		_PvPRankingInfo = info;
	}

	public NetPvpRankingInfo PvPRankingInfo { get { return _PvPRankingInfo; } }

	public int PvpRank { get { return (int)_PvPRankingInfo.rank; } }
}

public class NPvpEnemyInfo
{
	public	UInt64 m_Seq;
	public	string m_NickName;
	public	int m_UserExp;
	public	uint m_UserSkill;
	public	uint m_PvpPoint;
	public	NFormationType m_FormationType;
	public	byte m_FormationLevel;
	public	List<NetGuildSkillSimpleInfo> m_GuildSkillInfoList;
	public	NCardInstance m_MasterCardInst;

	public NTroopDic m_TroopDic;

	/// <summary>
	/// The troop dictionary is created up front so Clear can empty it without a null check.
	/// </summary>
	public NPvpEnemyInfo()
	{
		m_TroopDic = new NTroopDic();
	}

	/// <summary>
	/// Clear resets the sequence, nickname, experience and PvP point and empties the troop; skill,
	/// formation, guild skills and master card keep their values.
	/// </summary>
	public void Clear()
	{
		m_Seq = 0;
		m_NickName = string.Empty;
		m_UserExp = 0;
		m_PvpPoint = 0;

		m_TroopDic.Clear();
	}
}
