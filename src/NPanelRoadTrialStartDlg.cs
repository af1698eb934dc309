/*
 * Drives the road-trial start panel. Start hides both buttons, clears the opponent label, and
 * clones a hidden card widget under each deck parent before calling UpdateRoadTrialStartDlg. That
 * method reads the shared NRoadTrialInven singleton and branches on roadTrialState. In states 0
 * and 2 it requests match info from the session; in state 1 it shows the buttons and draws the
 * opponent deck through UpdateCardDeck. The search click re-requests a match after a gold check,
 * and the start click stamps the entry day on road-trial deck cards before starting the game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class NPanelRoadTrialStartDlg : NGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no panel is alive.
	/// </summary>
	public static NPanelRoadTrialStartDlg	sm_Instance = null;

	public NPanelRoadTrialRewardDlg	m_RoadTrialRewardDlg;
	public UISprite		m_SpBtnSerch;
	public UISprite		m_SpBtnStart;
	public GameObject[] m_DeckParentList;
	public GameObject m_UpdateCardInfoPrefab;
	/// <summary>
	/// Index i shows the opponent card in deck slot i + 1; it is filled once in Start.
	/// </summary>
	protected List<NUpdateCardInstInfo>	m_DeckCardInfo;

	public UILabel		m_TxRound;
	public UILabel		m_TxUserLevelName;
	public UILabel		m_TxSearchPrice;

	protected virtual void Awake()
	{
		sm_Instance = this;
		// Created in Awake rather than Start because Start appends to it.
		m_DeckCardInfo = new List<NUpdateCardInstInfo>();
	}

	//
	// Use this for initialization
	//
	protected override void Start()
	{
		base.Start();

		if (m_SpBtnSerch != null)
		{
			m_SpBtnSerch.gameObject.SetActive(false);
		}

		if (m_SpBtnStart != null)
		{
			m_SpBtnStart.gameObject.SetActive(false);
		}

		if (m_TxUserLevelName != null)
		{
			m_TxUserLevelName.text = string.Empty;
		}

		// 덱 초기화
		if (null != m_DeckParentList && null != m_UpdateCardInfoPrefab)
		{
			// A parent whose clone lacks the component adds nothing to the list, so later list
			// indices fall behind parent indices.
			for (int i=0; i<m_DeckParentList.Length; ++i)
			{
				GameObject dupObj = NGuiBase.AddChild(m_DeckParentList[i], m_UpdateCardInfoPrefab, false);
				if (dupObj != null)
				{
					NUpdateCardInstInfo cardInfo = dupObj.GetComponent<NUpdateCardInstInfo>();
					if (cardInfo != null)
					{
						m_DeckCardInfo.Add(cardInfo);
					}
			
					dupObj.SetActive(false); // 클릭시 on 
				}
			}
		}

		UpdateRoadTrialStartDlg();
	}

	//
	// OnDestroy is called when the object become destroyed
	//
	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	//
	// Instance Method
	//

	public void UpdateRoadTrialStartDlg()
	{
		if (null != m_RoadTrialRewardDlg)
		{
			m_RoadTrialRewardDlg.Accumulate	= false;
			m_RoadTrialRewardDlg.UpdateRoadTrialRewardDlg();
		}

		// Update
		if (null != NRoadTrialInven.sm_Instance)
		{
			if (m_TxRound != null)
			{
				// The label shows stageClearIndex plus one, e.g. a value of 2 displays as 3.
				m_TxRound.text = (NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex + 1).ToString();
			}

			// 매치 상태
			bool isSerchState = false;
			if (NRoadTrialInven.sm_Instance != null)
			{
				isSerchState = NRoadTrialInven.sm_Instance.IsSearchState();
			}

			// 검색 비용
			int searchPrice = 0;
			if (NRoadTrialInven.sm_Instance != null)
			{
				searchPrice = NRoadTrialInven.sm_Instance.GetSearchPrice();
			}

			if (m_TxSearchPrice != null)
			{
				// The label gets the unmodified price, even though the value sent below may be
				// zeroed.
				m_TxSearchPrice.text = NUtil.GetMoneyString(searchPrice.ToString());
			}

			// 매치 상태가 아니라면 
			if (!isSerchState)
			{
				// IsSearchState is only true in state 1, so in states 0 and 2, the only states
				// that send a request from here, the request always carries a price of 0.
				searchPrice = 0;
			}

			switch(NRoadTrialInven.sm_Instance.RoadTrialInfo.roadTrialState)
			{
			case 0 : // 초기
				if (null != NSession.sm_Session)
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialMatchInfo(searchPrice));
				}
				break;
			case 1 : // 매칭
				if (m_SpBtnSerch != null)
				{
					m_SpBtnSerch.gameObject.SetActive(true);
				}

				if (m_SpBtnStart != null)
				{
					m_SpBtnStart.gameObject.SetActive(true);
					// When dimmed, the start button stays clickable; OnClick_Start rechecks for a
					// matched deck and shows a notice instead of starting.
					if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.IsExistMatchDeck())
						m_SpBtnStart.alpha = 1f;
					else
						m_SpBtnStart.alpha = 0.5f;
				}

				UpdateCardDeck();
				break;
			case 2 : // 끝난상황
				if (null != NSession.sm_Session)
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialMatchInfo(searchPrice));
				}
				break;
			}
		}
	}

	private void UpdateCardDeck()
	{
		// 덱 검색
		List<NCardInstance> cardInstanceList = null;
		string searchUserName = string.Empty;
		int searchUserLv = 0;
		if (null != NRoadTrialInven.sm_Instance &&
			NRoadTrialInven.sm_Instance.RoadTrialMatchInfo != null &&
			NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.IsNormal)
		{
			cardInstanceList = NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_TroopDic.GetDeckCardList(TroopType.Troop_Pvp);
			searchUserName = NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_Nick_name;
			searchUserLv = NDataManager.GetUserLevel((int)NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_User_exp);
		}

		// 덱 그려주기
		if (null != m_DeckCardInfo && null != cardInstanceList)
		{
			for (int i=0; i < m_DeckCardInfo.Count; ++i)
			{
				int target_slot = i + 1; // 슬롯 시작은 1 부터 

				// Slots are 1-based, so widget 0 shows the card whose Troop_Pvp slot in troop 1 is
				// 1. A widget with no card in its slot keeps its previous state, which is hidden
				// from Start.
				NCardInstance findInstance = cardInstanceList.Find(s => (s.GetDeckSlotPos(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1) == target_slot));
									
				if (findInstance != null)
				{
					m_DeckCardInfo[i].gameObject.SetActive(true);
					m_DeckCardInfo[i].Card_Inst = findInstance;
				}
			}
		}

		// 검색 정보 그려주기
		if (m_TxUserLevelName != null)
		{
			// searchUserLv stays 0 when the match info is missing or fails IsNormal, and then the
			// localized re-matching message replaces the level and nickname.
			m_TxUserLevelName.text = (searchUserLv > 0) ? string.Format("Lv.{0} {1}", searchUserLv, searchUserName) : NUtil.Localize("Message_RoadTrial_NeedReMatching");
		}
	}

	public void OnClick_SerchMath()
	{
		// A new search is only allowed in the matching state 1.
		if (null != NRoadTrialInven.sm_Instance &&
			NRoadTrialInven.sm_Instance.RoadTrialInfo.roadTrialState == 1)
		{
			SendSerchRoadTrialMath();
		}
	}

	public void SendSerchRoadTrialMath()
	{
		int searchPrice = 0;
		if (NRoadTrialInven.sm_Instance != null)
		{
			searchPrice = NRoadTrialInven.sm_Instance.GetSearchPrice();
		}

		// When gold is short, the exchange dialog opens for the price, with this component and
		// this method's name, and no request is sent.
		if (NUserInstance.CheckWealthBalance(WealthType.Gold, searchPrice) == false)
		{
			NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)searchPrice, this, "SendSerchRoadTrialMath");
			return;
		}

		if (null != NSession.sm_Session)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialMatchInfo(searchPrice));
		}
	}

	public void OnClick_Start()
	{
		if (null != NRoadTrialInven.sm_Instance &&
			NRoadTrialInven.sm_Instance.IsExistMatchDeck())
		{
			// 로드 트라이얼 덱 가져오기
			if (null != NCardTroopInven.sm_Instance &&
				null != NRoadTrialInven.sm_Instance &&
				null != NRoadTrialInven.sm_Instance.RoadTrialInfo)
			{
				List<NCardInstance> cardInstanceList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);
				if (cardInstanceList != null)
				{
					for (int i = 0; i < cardInstanceList.Count; ++i)
					{
						if (cardInstanceList[i] == null)
							continue;
							
						// Before the start request, each road-trial deck card gets the day of year
						// (1 to 366) of roadTrialEnterDate, which fits in a UInt16.
						cardInstanceList[i].BaseInfo.road_trial_enter_day = Convert.ToUInt16(NRoadTrialInven.sm_Instance.RoadTrialInfo.roadTrialEnterDate.DayOfYear);
					}
				}
			}

			// 게임 시작
			if (null != NStageInstance.sm_Instance)
			{
				NStageInstance.sm_Instance.SendStartRoadTrialGame();
			}
		}
		else
		{
			// 매칭된 덱이 없음 
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_RoadTrial_NeedMatching"));
		}
	}
}
