/*
 * Root GUI of the invade scene. Left tabs switch between left frames, right containers and right
 * frames: the troop setup, this week's and last week's ranks, honor and history. Finding a match
 * runs a chain of checks before the request is sent: season calculation, active shield, gold ore
 * storage, and then the search price or deck. It also builds per-troop "troop in" entries and
 * hosts a hero deck inventory. The selected troop number is saved on Start and restored on
 * OnDestroy, so troop changes made here do not outlast the scene.
 */
using GameLoad;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NSceneInvadeRootGui : NSceneRootGuiBase
{
	/// <summary>
	/// Values index m_LeftToggles; Max is the count of real tabs.
	/// </summary>
	public enum ToggleEnum
	{
		None = -1,
		Info,
		Troop,
		Rank,
		Max
	}

	/// <summary>
	/// Indexes used here are 0 troop, 1 this week's rank, 2 last week's rank, and 3 shared by honor
	/// and history.
	/// </summary>
	public GameObject[] m_LeftFrameList;

	/// <summary>
	/// Container 0 is shown for the rank and history tabs. Container 1 is shown for the troop tab
	/// and receives a fresh hero deck inventory each time.
	/// </summary>
	public GameObject[] m_RightContainerList;

	public GameObject[] m_RightFrameList;

	public NInvadeTroopGui[] m_InvadeTroopGuiList;

	public GameObject m_HeroDeckInvenGuiPrefab;

	protected GameObject m_HeroDeckInvenGuiObj;

	public NInvadeInfoGui m_InvadeInfoGui;

	public string m_HeroTroopInGuiPath;

	/// <summary>
	/// Holds the objects created by UpdateInvadeTroopIn, so that ClearTroopInGuiList can destroy
	/// them.
	/// </summary>
	protected List<GameObject> m_TroopInGuiList;

	public UIToggle[] m_LeftToggles;

	/// <summary>
	/// Static, so a tab request survives until the next Start. Check_LeftToggle_Reservation uses it
	/// once and then resets it to Info.
	/// </summary>
	public static NSceneInvadeRootGui.ToggleEnum m_LeftToggleReservation;

	private NPanelInvadeGatherDlg m_InvadeGaterDlg;

	private NTroopsNo m_RestoreTroopNo;

	/// <summary>
	/// The index of the left frame shown last, set by ShowLeftFrame.
	/// </summary>
	private int m_TabIndex;

	public static NSceneInvadeRootGui sm_Instance = null;

	public List<GameObject> TroopInGuiList
	{
		get
		{
			return this.m_TroopInGuiList;
		}
	}

	public static NSceneInvadeRootGui.ToggleEnum LeftToggleReservation
	{
		get{ return NSceneInvadeRootGui.m_LeftToggleReservation; }
		set{ NSceneInvadeRootGui.m_LeftToggleReservation = value; }
	}

	public NPanelInvadeGatherDlg InvadeGaterDlg
	{
		get
		{
			return this.m_InvadeGaterDlg;
		}
	}

	public int TabIndex
	{
		get
		{
			return this.m_TabIndex;
		}
	}

	protected override void Awake()
	{
		base.Awake();

        NSceneInvadeRootGui.sm_Instance = this;

		// The list is created in Awake so that clearing or filling it works even before Start.
		this.m_TroopInGuiList = new List<GameObject>();
	}

	protected override void Start()
	{
		base.Start();

		if (NCardTroopInven.sm_Instance != null)
		{
			this.m_RestoreTroopNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		}

		// Passing -1 applies whatever tab was reserved beforehand.
		Check_LeftToggle_Reservation(-1);
	}

	protected override void OnDestroy()
	{
		if (NCardTroopInven.sm_Instance != null)
		{
			NCardTroopInven.sm_Instance.SelectedTroopsNo = this.m_RestoreTroopNo;
		}

		base.OnDestroy();

        NSceneInvadeRootGui.sm_Instance = null;
	}

	public void ChangeToPreSceneStage()
	{
		if (NInvadeManager.sm_Instance)
		{
			NInvadeManager.sm_Instance.ChangeToPreSceneStage();
		}
	}

	public void Check_LeftToggle_Reservation(int force_index = -1)
	{
		// An out-of-range force_index is ignored.
		if (force_index >= 0 && force_index < (int)ToggleEnum.Max)
		{
			NSceneInvadeRootGui.LeftToggleReservation = (ToggleEnum)force_index;
		}

		// The index is read before the reservation is reset. For example, a reservation of Rank
		// (2) turns on toggle 2, and the reservation becomes Info (0) for the next time.
		int index = (int)NSceneInvadeRootGui.LeftToggleReservation;
		if (NSceneInvadeRootGui.LeftToggleReservation != NSceneInvadeRootGui.ToggleEnum.Info)
		{
			NSceneInvadeRootGui.LeftToggleReservation = NSceneInvadeRootGui.ToggleEnum.Info;
		}

		if (this.m_LeftToggles != null && index < this.m_LeftToggles.Length && this.m_LeftToggles[index] != null)
		{
			this.m_LeftToggles[index].value = true;
		}
	}

	public void UpdateGui()
	{
		if (this.m_InvadeInfoGui != null)
		{
			this.m_InvadeInfoGui.UpdateGui();
		}

		if (this.m_InvadeTroopGuiList != null && NCardTroopInven.sm_Instance != null)
		{
			for (int i = 0; i < this.m_InvadeTroopGuiList.Length; i++)
			{
				if (this.m_InvadeTroopGuiList[i] != null)
				{
					// Troop numbers are one-based: element 0 of the array shows troop 1.
					this.m_InvadeTroopGuiList[i].UpdateInvadeTroopGui(NCardTroopInven.sm_Instance.TroopDic, (NTroopsNo)(i + 1), false);
				}
			}
		}
	}

	public void UpdateTroopList()
	{
		if (this.m_InvadeTroopGuiList != null && NCardTroopInven.sm_Instance != null)
		{
			for (int i = 0; i < this.m_InvadeTroopGuiList.Length; i++)
			{
				if (this.m_InvadeTroopGuiList[i] != null)
				{
					this.m_InvadeTroopGuiList[i].UpdateInvadeTroopGui(NCardTroopInven.sm_Instance.TroopDic, (NTroopsNo)(i + 1), false);
				}
			}
		}
	}

	public void UpdateRankList(int idx)
	{
		if (this.m_LeftFrameList == null || this.m_LeftFrameList.Length <= idx || this.m_LeftFrameList[idx] == null)
		{
			return;
		}

		NInvadeRankerListGui invadeRankerListGui = this.m_LeftFrameList[idx].GetComponent<NInvadeRankerListGui>();
		if (invadeRankerListGui != null)
		{
			invadeRankerListGui.UpdateRankerList();
		}
	}

	public void UpdateHistoryList()
	{
		// History uses left frame 3, the same frame the honor tab shows.
		int idx = 3;
		if (this.m_LeftFrameList == null || this.m_LeftFrameList.Length <= idx || this.m_LeftFrameList[idx] == null)
		{
			return;
		}
		
		NInvadeHistoryListGui invadeHistoryListGui = this.m_LeftFrameList[idx].GetComponent<NInvadeHistoryListGui>();
		if (invadeHistoryListGui != null)
		{
			invadeHistoryListGui.UpdateList();
		}
	}

	public void OnClick_FindTheMatch()
	{
		// Falls back to the local clock when there is no session.
		DateTime serverTimeNow = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		// 시즌 계산 중입니다 체크
		if(NInvadeInven.sm_Instance.IsSeasonCalculate())
		{
			string startTime = NInvadeInven.sm_Instance.EndDT.ToString("HH:mm");
			string endTime = NInvadeInven.sm_Instance.CalculateEndDT.ToString("HH:mm");
			string desc = string.Format(NUtil.Localize("Label_Invade_Season_Calculate"), startTime, endTime);
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), desc, null, string.Empty);
			return;
		}

		// With an active shield, the player is first asked to release it; that answer leads to
		// OnFindTheMatch_ShieldRelease_Yes, which repeats the gold ore check. Gold ore at or above
		// storage capacity only warns, and Yes continues on.
		if (NInvadeInven.sm_Instance.m_ShieldTime > serverTimeNow)
		{
			NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Invade_Shield_Release"), new NEventDelegate(this, "OnFindTheMatch_ShieldRelease_Yes"));
		}
		else if (NInvadeInven.sm_Instance.m_Gold_Ore >= NInvadeInven.sm_Instance.GetGoldOreStorageMax())
		{
			NYNMessageBoxV2.OpenMessageBox(NUtil.Localize("Label_Invade"), NUtil.Localize("Message_Invade_Already_GoldOre_Max"), this, "OnFindTheMatch_Yes");
		}
		else
		{
			this.OnFindTheMatch_Yes();
		}
	}

	public void OnFindTheMatch_ShieldRelease_Yes()
	{
		if (NInvadeInven.sm_Instance.m_Gold_Ore >= NInvadeInven.sm_Instance.GetGoldOreStorageMax())
		{
			NYNMessageBoxV2.OpenMessageBox(NUtil.Localize("Label_Invade"), NUtil.Localize("Message_Invade_Already_GoldOre_Max"), this, "OnFindTheMatch_Yes");
		}
		else
		{
			this.OnFindTheMatch_Yes();
		}
	}

	public void OnFindTheMatch_Yes()
	{
		bool search = false;
		if (NInvadeInven.sm_Instance != null)
		{
			search = NInvadeInven.sm_Instance.IsSearchState();
		}

		if (search)
		{
			int searchPrice = 0;
			if (NInvadeInven.sm_Instance != null)
			{
				searchPrice = NInvadeInven.sm_Instance.GetSearchPrice();
			}

			// In the search state, a price of zero or less sends nothing. Too little gold opens a
			// ruby-to-gold exchange whose callback re-enters this method.
			if (searchPrice > 0)
			{
				if (!NUserInstance.CheckWealthBalance(WealthType.Gold, searchPrice))
				{
					NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)searchPrice, this, "OnFindTheMatch_Yes", null, string.Empty);
				}
				else
				{
					if (NInvadeInven.sm_Instance != null)
					{
						// The revenge flag and the old target info are cleared before a new match
						// search is requested.
						NInvadeInven.sm_Instance.IsRevengeState = false;
						NInvadeInven.sm_Instance.InvadeTargetInfo.Clear();
					}

					if (NSession.sm_Session)
					{
						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeFindMatch());
					}
				}
			}
		}
		else
		{
			// Outside the search state, the deck is sent and the start dialog is pushed instead of
			// a search.
			if (NInvadeInven.sm_Instance != null)
			{
				NInvadeInven.sm_Instance.PacketInvadeDeck();
			}

			if (NInvadeManager.sm_Instance != null)
			{
				NInvadeInven.sm_Instance.IsRevengeState = false;
				NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeStartDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			}
		}
	}

	public void ClearTroopInGuiList()
	{
		// Unity destroys the objects at the end of the frame, so the list is emptied right away to
		// stop them being reused.
		foreach (GameObject current in this.m_TroopInGuiList)
		{
			UnityEngine.Object.Destroy(current);
		}

		this.m_TroopInGuiList.Clear();
	}

	public void UpdateInvadeTroopIn(bool forMove)
	{
		GameObject original = null;
		if (!string.IsNullOrEmpty(this.m_HeroTroopInGuiPath))
		{
			original = AssetLoader.LoadAsset<GameObject>(this.m_HeroTroopInGuiPath, true, GameLoad.CachingType.Mortality_LoadStep);
		}

		// If the prefab fails to load, the method returns before clearing, so the existing entries
		// stay.
		if (!original)
		{
			return;
		}

		this.ClearTroopInGuiList();
		if (this.m_InvadeTroopGuiList == null)
		{
			return;
		}

		for (int i = 0; i < this.m_InvadeTroopGuiList.Length; i++)
		{
			NInvadeTroopGui invadeTroopGui = this.m_InvadeTroopGuiList[i];
			if (invadeTroopGui == null)
			{
				continue;
			}

			for (int j = 0; j < invadeTroopGui.m_DeckParentList.Length; j++)
			{
				// At most three deck slots per troop get an entry; slots are one-based, so i=1 and
				// j=2 create slot 3 of troop 2.
				if (j >= 3)
				{
					break;
				}

				GameObject deckParent = invadeTroopGui.m_DeckParentList[j];
				if (deckParent == null)
				{
					continue;
				}

				GameObject troopIn = NGuiBase.AddChild(deckParent, original, false);
				if (troopIn != null)
				{
					NHeroTroopInGui heroTroopInGui = troopIn.GetComponent<NHeroTroopInGui>();
					if (heroTroopInGui != null)
					{
						heroTroopInGui.InitTroopIn(j + 1, (NTroopsNo)(i + 1));
					}

					this.m_TroopInGuiList.Add(troopIn);
				}
			}
		}
	}

	public void SetDeckInfoGui(NTroopsNo troopsNo, int deckSlot = 0)
	{
		// Converts the one-based troop number to an array index; NTroopsNo 1 maps to element 0.
		int troopIndex = (int)troopsNo - 1;
		if (troopIndex >= 0 && troopIndex < this.m_InvadeTroopGuiList.Length)
		{
			NInvadeTroopGui invadeTroopGui = this.m_InvadeTroopGuiList[troopIndex];
			if (invadeTroopGui != null && NCardTroopInven.sm_Instance != null)
			{
				invadeTroopGui.UpdateInvadeTroopGui(NCardTroopInven.sm_Instance.TroopDic, troopsNo, false);
			}
		}
	}

	public void OnToggle_Troop(UIToggle tg)
	{
		if (tg == null)
		{
			return;
		}

		if (tg.value)
		{
			this.ShowLeftFrame(0);
			this.ShowRightContainer(1);
			this.ClearTroopInGuiList();

			// When PacketInvadeDeck returns false, the troop GUI is refreshed at once from local
			// troop data.
			if (NInvadeInven.sm_Instance != null && !NInvadeInven.sm_Instance.PacketInvadeDeck())
			{
				if (NSceneInvadeRootGui.sm_Instance != null)
				{
					NSceneInvadeRootGui.sm_Instance.UpdateGui();
				}
			}
		}
	}

	public void OnToggle_RankThisWeek(UIToggle tg)
	{
		if (tg == null)
		{
			return;
		}

		if (tg.value)
		{
			this.ShowLeftFrame(1);
			this.ShowRightContainer(0);

			if (NSession.sm_Session != null)
			{
				// Argument 0 requests this week's ranking; the last-week handler passes 1.
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeRatingRankList(0));
			}
		}
	}

	public void OnToggle_RankLastWeek(UIToggle tg)
	{
		if (tg == null)
		{
			return;
		}

		if (tg.value)
		{
			this.ShowLeftFrame(2);
			this.ShowRightContainer(0);

			if (NSession.sm_Session != null)
			{
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeRatingRankList(1));
			}
		}
	}

	public void OnToggle_HonorRank(UIToggle tg)
	{
		if (tg == null)
		{
			return;
		}

		if (tg.value)
		{
			// The honor tab only switches frames and requests no data.
			this.ShowLeftFrame(3);
			this.ShowRightContainer(0);
		}
	}

	private void ShowLeftFrame(int idx)
	{
		this.m_TabIndex = idx;

		if (this.m_LeftFrameList != null)
		{
			for (int i = 0; i < this.m_LeftFrameList.Length; i++)
			{
				if (this.m_LeftFrameList[i] == null)
				{
					continue;
				}

				if (i == idx)
				{
					this.m_LeftFrameList[i].SetActive(true);
				}
				else
				{
					this.m_LeftFrameList[i].SetActive(false);
				}
			}
		}
	}

	public void OnToggle_Info(UIToggle tg)
	{
		if (tg == null)
		{
			return;
		}

		if (tg.value)
		{
			// Right frames are switched independently of the right containers.
			this.ShowRightFrame(0);
		}
	}

	public void OnToggle_History(UIToggle tg)
	{
		if (tg == null)
		{
			return;
		}

		if (tg.value)
		{
			// The history tab reuses left frame 3 and requests the list; UpdateHistoryList
			// refreshes that frame.
			ShowLeftFrame(3);
			ShowRightContainer(0);
			if (NSession.sm_Session != null)
			{
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeHistoryList());
			}
		}
	}

	private void ShowRightContainer(int idx)
	{
		if (this.m_RightContainerList != null)
		{
			for (int i = 0; i < this.m_RightContainerList.Length; i++)
			{
				if (this.m_RightContainerList[i] == null)
				{
					continue;
				}

				if (i == idx)
				{
					this.m_RightContainerList[i].SetActive(true);

					// Each time container 1 is shown with a prefab set, the old inventory is
					// destroyed and a new one is created.
					if (i == 1 && this.m_HeroDeckInvenGuiPrefab)
					{
						if (this.m_HeroDeckInvenGuiObj != null)
						{
							Destroy(m_HeroDeckInvenGuiObj);
							m_HeroDeckInvenGuiObj = null;
						}

						this.m_HeroDeckInvenGuiObj = NGuiBase.AddChild(this.m_RightContainerList[i], this.m_HeroDeckInvenGuiPrefab, false);
						if (this.m_HeroDeckInvenGuiObj != null)
						{
							UIRect uiRect = this.m_HeroDeckInvenGuiObj.GetComponent<UIRect>();
							// Top and bottom anchors are resolved once against the container and
							// then detached, so the inventory keeps the size it had at that
							// moment.
							uiRect.topAnchor.target = this.m_RightContainerList[i].transform;
							uiRect.bottomAnchor.target = this.m_RightContainerList[i].transform;

							uiRect.ResetAnchors();
							uiRect.UpdateAnchors();
							uiRect.SetAnchor((Transform)null);

							var heroDeckInvenGui = this.m_HeroDeckInvenGuiObj.GetComponent<NHeroDeckInvenGui>();
							if (heroDeckInvenGui != null)
							{
                                // All filters are set before UpdateHeroDeckInven, so the first
                                // fill already uses them.
                                heroDeckInvenGui.SetPoupList(GameSort.SortTool.CardInvenDefault);
								heroDeckInvenGui.SetExceptMasterCard(false);
								heroDeckInvenGui.SetExceptSendGuild(true);
								heroDeckInvenGui.SetExceptSendTraining(true);
								heroDeckInvenGui.SetGroupCheck(false);
								heroDeckInvenGui.SetExceptPeriod(false);
								heroDeckInvenGui.SetExceptEndPeriod(false);
								heroDeckInvenGui.SetExceptionTroop(false);
								heroDeckInvenGui.SetExceptLockCard(false);
								heroDeckInvenGui.SetExceptionMaxLevel(false);

								heroDeckInvenGui.UpdateHeroDeckInven();
							}
						}
					}
				}
				else
				{
					this.m_RightContainerList[i].SetActive(false);
				}
			}
		}
	}

	public void UpdateHeroDeckInvenGui(NCardInstance cardInst)
	{
		// Only the card entry matching cardInst is refreshed, not the whole inventory.
		if (this.m_HeroDeckInvenGuiObj != null && cardInst != null)
		{
			var heroDeckInvenGui = this.m_HeroDeckInvenGuiObj.GetComponent<NHeroDeckInvenGui>();
			if (heroDeckInvenGui != null)
			{
				NUpdateCardInstInfo char_card_gui = heroDeckInvenGui.FindCharCardGui(cardInst);
				if (char_card_gui != null)
				{
					char_card_gui.UpdateByCardInst();
				}
			}
		}
	}

	private void ShowRightFrame(int idx)
	{
		if (this.m_RightFrameList != null)
		{
			for (int i = 0; i < this.m_RightFrameList.Length; i++)
			{
				if (this.m_RightFrameList[i] == null)
				{
					continue;
				}

				if (i == idx)
				{
					this.m_RightFrameList[i].SetActive(true);
				}
				else
				{
					this.m_RightFrameList[i].SetActive(false);
				}
			}
		}
	}

	public void OnClick_OpenGatheringEnhance()
	{
		if (NInvadeManager.sm_Instance != null)
		{
			NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeGatheEnhanceDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
		}
	}

	public void OnClick_OpenGather()
	{
		if (NInvadeManager.sm_Instance != null)
		{
			GameObject go = NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeGatherDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			if (go != null)
			{
				// The gather dialog is kept so that other code can reach it through
				// InvadeGaterDlg.
				this.m_InvadeGaterDlg = go.GetComponent<NPanelInvadeGatherDlg>();
			}
		}
	}

	public void OnClick_AutoTroop(int troopNo)
	{
		if (NInvadeManager.sm_Instance != null)
		{
			NInvadeManager.sm_Instance.PushDialog("bundle/gui/hero/NPanelAutoDeckDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			// The troop is set only if the auto deck dialog's instance already exists right after
			// the push.
			if (NPanelAutoDeckDlg.sm_Instance != null)
			{
				NPanelAutoDeckDlg.sm_Instance.SelectedTroopsNo = (NTroopsNo)troopNo;
			}
		}
	}
}
