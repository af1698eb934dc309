/*
 * Holds the state of the stage the player is about to play and runs the start-up sequence for each
 * game mode. A SendStart* method makes its own mode checks (season, crystals, daggers, skulls,
 * deck), then starts the CheckGameStart coroutine. That coroutine works through confirmation
 * dialogs gated by m_bNextStep and, once every check passes, invokes a Start* method by name. The
 * Start* method requests card details and launches a session process coroutine; the OnProcess_*
 * methods all call StageStart, which picks the loading scene and snapshots deck experience. During
 * play, UpdateWaveDeckExp and ProcWaveLevelUp compare those snapshots against refreshed card data
 * to show level-ups, CalculationGameClear turns survival and play time into a star grade, and
 * UpdateDropRewardInfo copies server drop rewards into the try-game data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class NStageInstance : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and set to null in OnDestroy, which clears it whenever any instance is
	/// destroyed. Other components reach this object through it, and IsValid only tests it for
	/// null.
	/// </summary>
	public static NStageInstance sm_Instance = null;
	public static bool IsValid() { return sm_Instance != null; }
	NetStageInfo	_baseStageInfo;
	NTryGameData	_tryGameData;
	int				_tryCrystalChapter = 0;
	int				_lastClearStageIdx = 0;				// 마지막 클리어 스테이지 인덱스

	NResultGameData _resultGameData = null;				// 결과에 대한 정보
	
	// 카드별 경험치 정보 ( 카드 게임데이터중 강화 경험치랑 별개 입니다. )
	// 게임시작시(카드정보 세팅시) 카드의 경험치 정보를 백업하여 두며, 
	// 게임이 끝나면서 NCardTroopInven 의 카드정보가 갱신될텐데 그때 레벨이변하는지 판단하고 레벨업시 이펙트를 보여주고 경험치도 적용합니다.
	public class NCardExpInfo
	{
		/// <summary>
		/// Card sequence of the snapshotted card; UpdateWaveDeckExp and ProcWaveLevelUp use it to
		/// find the card again with FindCardInst.
		/// </summary>
		public ulong m_Guid; 
		public int m_Exp;

		public NCardExpInfo()
		{}

		/// <summary>
		/// Copies identity and current experience from the live card. A null card leaves both
		/// fields at their defaults of 0, but SaveDeckExp never passes one because it skips empty
		/// deck slots.
		/// </summary>
		public void UpdateCardExpInfo(NCardInstance cardInst)
		{
			if (cardInst == null)
				return;

			m_Guid = cardInst.Card_Seq; 
			m_Exp = cardInst.m_CardExp;			
		}
	}
	private string[] _decklives;							// 생존 인원수 ( 순서대로. 덱슬롯 기준 )
	/// <summary>
	/// Entry i matches deck slot i, and empty slots stay null. SaveDeckExp rebuilds it only when a
	/// deck is found for the stage's mode; otherwise the previous arrays remain.
	/// </summary>
	private NCardExpInfo[] _deckExps;						// 게임 시작시에 덱 정보 저장( 순서대로. 덱슬롯 기준 )
	/// <summary>
	/// Starts as a copy of the game-start snapshot. UpdateWaveDeckExp then moves it forward each
	/// wave, so ProcWaveLevelUp measures gains since the last refresh rather than since the game
	/// started.
	/// </summary>
	private NCardExpInfo[] _deckWaveExps;					// 게임시작시 덱과 웨이브 정보의 경험치는 다를 수 있습니다. 그래서 웨이브는 별도의 리스트

	protected DateTime m_LastStageStartTime;
	/// <summary>
	/// Gate for CheckGameStart: its wait loops spin once per frame while this is false. A failing
	/// check clears it and opens a dialog; a pass callback sets it again after a 0.5 second delay
	/// through NextCheck; EndGameStart clears it and stops the coroutine.
	/// </summary>
	protected bool m_bNextStep;
	/// <summary>
	/// Handle of the CheckGameStart coroutine, so that EndGameStart can stop it. Each SendStart*
	/// call that runs the checks overwrites it.
	/// </summary>
	protected Coroutine m_currentRoutine;


	public NetStageInfo BaseInfo
	{
		get { return _baseStageInfo; }
		set { _baseStageInfo = value; }
	}

	public NTryGameData TryGameData
	{
		get { return _tryGameData; }
		set { _tryGameData = value; }
	}

	public int TryCrystalChapter
	{
		get { return _tryCrystalChapter; }
		set { _tryCrystalChapter = value; }
	}

	public int LastClearStage
	{
		get { return _lastClearStageIdx; }
		set { _lastClearStageIdx = value; }
	}

	public NResultGameData ResultGameData
	{
		get { return _resultGameData; }
		set { _resultGameData = value; }
	}

	public string[] Deck_Lives
	{
		get { return _decklives; }
		set { _decklives = value; }
	}

	public NCardExpInfo[] Deck_Exps
	{
		get { return _deckExps; }
	}

	public NCardExpInfo[] Deck_WaveExps
	{
		get { return _deckWaveExps; }
	}

	/// <summary>
	/// Registers the singleton and creates empty data objects, so BaseInfo, TryGameData and
	/// ResultGameData are non-null before any start request reads them.
	/// </summary>
	void Awake()
	{
		sm_Instance = this;

		_baseStageInfo = new NetStageInfo();
		_tryGameData = new NTryGameData();
		_resultGameData = new NResultGameData();
	}
	
	// Use this for initialization
	void Start()
	{
		_lastClearStageIdx = 0;	
	}

	void OnDestroy()
	{
		sm_Instance = null;
	}

	/// <summary>
	/// Resets the same three data objects as Awake and the last clear index. The deck experience
	/// arrays, lives, crystal chapter and the singleton stay as they are.
	/// </summary>
	public void Clear()
	{
		_lastClearStageIdx = 0;

		_baseStageInfo = new NetStageInfo();
		_tryGameData = new NTryGameData();
		_resultGameData = new NResultGameData();
	}

	// 게임 시작시 게임매니저로 게임씬으로 변화되도록...
	public void StageStart()
	{
		// CheckGameStart resets the state to None. So the first StageStart after a start check
		// plays the stage's start cut scene if it has one; a second call, with the state already
		// StartCutScene, takes the else branch and loads the game scene.
		if (_tryGameData.TryStageData != null
			&& _tryGameData.m_TryGameState == NTryGameData.NTryGameState.TryGameState_None
			&& _tryGameData.TryStageData.m_StartCutScene != null)
		{
			// CutScene처리를 한다.
			_tryGameData.m_TryGameState = NTryGameData.NTryGameState.TryGameState_StartCutScene;
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_CutSceneLoading;
		}
		else
		{
			_tryGameData.m_TryGameState = NTryGameData.NTryGameState.TryGameState_Game;
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameLoading;
		}
		
		// Taken just before the scene load, so the snapshot holds each card's experience before
		// any in-game gain.
		SaveDeckExp(); // 카드 경치치값 저장하기.

		// Without a manager base instance, ToSceneStage is set but no scene load is triggered.
		if ( NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.LoadToSceneStage();	
		}		
	}

	// 게임시작시 카드정보의 백업 (인게임에서 카드 레벨업 연출처리를 위해...)
	void SaveDeckExp()
	{
		// 게임정보를 토대로 덱을 찾는다.
		NGameMode game_mode = NGameMode.Adventure;
		// Mode comes from the stage data, not from the mode passed to CheckGameStart. With no
		// stage data it falls back to Adventure, which reads the currently selected base troop.
		if (_tryGameData.TryStageData != null)
			game_mode = _tryGameData.TryStageData.m_GameMode;
		
		NCardInstance[] decks = null;
		// Event, CrystalDungeon and Quest, which are started elsewhere in this class, have no case
		// here. decks then stays null, and the arrays from an earlier game are kept.
		switch (game_mode)
		{
		    case NGameMode.Adventure:
			case NGameMode.Infinity:
			case NGameMode.Dragon:
			case NGameMode.DeathTemple:
			case NGameMode.DailyDungeon:
			case NGameMode.RoadTrial:
				decks = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
				break;				
            // Story always reads base troop 1, the same troop SendStartStoryGame and
            // CheckStoryGame inspect.
            case NGameMode.Story:
                decks = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NTroopsNo.TroopsNo_1);
                break;
			case NGameMode.Challenge:
			case NGameMode.PvPFriend:
				decks = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
				break;	
			case NGameMode.Invade:
				decks = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Invade, NTroopsNo.TroopsNo_1);
				break; 			
			case NGameMode.GuildWar:
				decks = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Guild, NTroopsNo.TroopsNo_1);
				break;			
			case NGameMode.Raid:
				decks = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Raid, NTroopsNo.TroopsNo_1);
				break;
		}

		if (decks != null && decks.Length > 0)
		{
			// 덱 배열 저장.
			_deckExps = new NCardExpInfo[decks.Length];
			_deckWaveExps = new NCardExpInfo[decks.Length];

			for (int i = 0; i < decks.Length; i++)
			{
				NCardInstance cardInst = decks[i];
				// Skipping leaves a null entry at index i in both arrays, so slot positions still
				// line up with the deck array.
				if (cardInst == null) continue;

				_deckExps[i] = new NCardExpInfo();
				_deckExps[i].UpdateCardExpInfo(cardInst);

				_deckWaveExps[i] = new NCardExpInfo();
				_deckWaveExps[i].UpdateCardExpInfo(cardInst);
			}
		}
	}

	// 웨이브 생성시 카드정보를 갱신하여 줍니다. 갱신시 경험치가 다를 수 있으니까.
	public void UpdateWaveDeckExp()
	{
		if (_deckWaveExps == null || _deckWaveExps.Length == 0)
			return;

		// Null slots left by SaveDeckExp for empty deck places are skipped.
		foreach (NCardExpInfo waveExpInfo in _deckWaveExps)
		{
			if (waveExpInfo == null)
				continue;

			// Reads the card's current experience from the inventory, which may have been
			// refreshed by the server since the last wave.
			NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(waveExpInfo.m_Guid);
			if (cardInst == null)
				continue; // 여기가 null이면 처음 웨이브정보이므로. 절대 널은 아님.

			// Overwriting moves the baseline that ProcWaveLevelUp compares against. A level gained
			// before this call and not yet processed by ProcWaveLevelUp is no longer detected
			// afterward.
			waveExpInfo.m_Exp = cardInst.m_CardExp;			
		}
	}

	/// <summary>
	/// Starts up to two detail requests, one for the master card and one for the troop, and returns
	/// true if at least one started. Every caller in this class ignores the result.
	/// </summary>
	private bool Request_InGameCardInfos(TroopType troop_type)
	{
		// 카드덱에 있는 카드 정보를 요청한다
		int temp_nReceiveCount = 0;
		if (NCardTroopInven.sm_Instance != null)
		{
			//내카드가 지금 갱신됩니다.
			if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.MasterCardInst != null && NUserInstance.sm_Instance.MasterCardInst.DirtyFlag)
			{
				// 마스터카드 정보 요청여부
				// 내 마스터카드 덱에 없으면
				// 퀘스트나 내카드가 해당 사항이 있을경우 굳이 다시 받을 필요가 없는데 
				bool b_Request = true;

				NTroopsNo temp_troop_no;
				// The troop number returned through the out parameter is not used here.
				List<NCardInstance>	temp_card_list = NCardTroopInven.sm_Instance.GetTroop(troop_type, out temp_troop_no);
				if (temp_card_list != null)
				{
					// The separate master card request is skipped when the master card is already
					// in this troop, matched by card_seq.
					if (temp_card_list.Find(s => s.BaseInfo.card_seq == NUserInstance.sm_Instance.MasterCardInst.BaseInfo.card_seq) != null)
					{
						b_Request = false;
					}
				}

				if (b_Request)
				{
					// Runs on the session's coroutine host, not on this component, so stopping
					// this component's coroutines does not cancel it.
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardDetailInfo(NUserInstance.sm_Instance.MasterCardInst.Card_Seq));
					temp_nReceiveCount++;
				}
			}
			
			// Counted only when the inventory reports that it actually sent the troop request.
			if (NCardTroopInven.sm_Instance.Request_TroopsDetailInfo(troop_type))
			{
				temp_nReceiveCount++;
			}
		}

		if (temp_nReceiveCount > 0)
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Order of checks: crystal balance first, then the gold-warehouse prompt, then
	/// OnSendStartAdventureGame, which begins the shared CheckGameStart sequence. Requires
	/// TryStageData to be set, because m_NeedCrystal is read first.
	/// </summary>
	public void SendStartAdventureGame()
	{
		string msg_header = string.Empty;
		string msg_body = string.Empty;

		if (NUserInstance.CheckWealthBalance(
				WealthType.Crystal
				, (int)_tryGameData.TryStageData.m_NeedCrystal
				, out msg_body
				, out msg_header))
		{

			#region 실제 게임시작 처리하는 OnSendStartAdventureGame 함수를 호출하기 전에, 골드를 체크하여, 퀘스트 골드 수령 창고가 비어있을 경우 골드 수령 여부 체크하는 프로세스

			int nUserGold			= (int)NUserInstance.sm_Instance.Gold;

			// When gold is at or above the gold item's m_ItemCountMax, a skip-wealth dialog opens
			// instead of starting. Its confirmation calls OnSendStartAdventureGame by name, so
			// starting resumes from there.
			NItemData ItemData		= NDataManager.sm_Instance.FindItemDataByType(NItemType.Gold);

			//유저의 골드가 골드창고의 최대치를 넘는 순간, 골드 보상 팝업 띄우기
			if (ItemData != null && nUserGold >= ItemData.m_ItemCountMax)
			{
				bool isRepeatGame = false;

				if (NRepeatGameInven.sm_Instance != null)
				{
					isRepeatGame = NRepeatGameInven.sm_Instance.IsRepeatGame(NGameMode.Adventure);
				}

				// 반복전투 활성화 상황에선, 정보를 보여주는 바구니 버튼 on/off 상태에 따라 팝업 표출 여부 결정.
				if (isRepeatGame)
				{
					// In repeat mode the prompt appears only while EnableSkipWealthDlg is set.
					// When it is clear, control falls through and starts directly even with full
					// gold.
					if (NRepeatGameInven.sm_Instance.EnableSkipWealthDlg)
					{
						if (NStartAdventureGameDlg.sm_Instance != null)
						{
							// Clears the start dialog's waiting state so it is not left waiting
							// while the prompt is open.
							NStartAdventureGameDlg.sm_Instance.WaitForServer = false;
						}

						NSkipWealthDlg.OpenMessageBox(WealthType.Gold, this, "OnSendStartAdventureGame");

						// 반복전투로 팝업이 표출 됐을 경우에만 리셋해준다.
						if (isRepeatGame && NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Aventure)
						{
							// After prompting outside the adventure scene, the flag is turned off.
							// On the next repeat run EnableSkipWealthDlg is false, so the prompt
							// is skipped and OnSendStartAdventureGame runs directly.
							if (NRepeatGameInven.sm_Instance != null)
								NRepeatGameInven.sm_Instance.EnableSkipWealthDlg = false;
						}
						return;
					}
				}
				else
				{
					if (NStartAdventureGameDlg.sm_Instance != null)
					{
						NStartAdventureGameDlg.sm_Instance.WaitForServer = false;
					}
					// Outside repeat mode the prompt always opens and this call returns; the game
					// starts only if the dialog invokes OnSendStartAdventureGame.
					NSkipWealthDlg.OpenMessageBox(WealthType.Gold, this, "OnSendStartAdventureGame");
					return;
				}
			}
			#endregion

			// 정상적인 게임시작을 위해 바로 아래 부분으로 진입.(OnSendStartAdventureGame)
			OnSendStartAdventureGame();
		}
		else
		{
			// 크리스탈충전 해야됩니다.
			if (NStartAdventureGameDlg.sm_Instance != null)
			{
				NStartAdventureGameDlg.sm_Instance.WaitForServer = false;
			}

			// The charge box offers the first reward's maximum count for the product's jewel
			// price, so m_Rewards needs at least one entry. Confirming retries
			// SendStartAdventureGame, and cancelling runs EndGameStart.
			NProductData productData = NDataManager.sm_Instance.FindProductData(10401);
			if(productData != null)
			{
				NWealthChargeMsgBoxGui.Open(
					msg_body
					, NUtil.Localize("Format_WealthCharge_Ask_Crystal")
					, WealthType.Crystal
					, (uint)productData.m_RewardData.m_Rewards[0].GetCount(NRewardData.NRewardBase.CountType.Max)
					, WealthType.Ruby
					, (uint)productData.m_JewelPrice
					, new EventDelegate(this, "SendStartAdventureGame")
					, new EventDelegate(this, "EndGameStart"));
			}
			else
			{
				// With no product data, only an error is logged; WaitForServer was already cleared
				// above.
				Debug.LogError("NStageInstance - SendStartAdventureGame - productData is null");
			}
			
		}		
	}

	public void OnSendStartAdventureGame()
	{
		if (NStartAdventureGameDlg.sm_Instance != null)
		{
			// Puts the start dialog into waiting state until EndGameStart or the server flow
			// clears it.
			NStartAdventureGameDlg.sm_Instance.WaitForServer = true;
		}

		
		NGameMode current_game_mode = NGameMode.None;
		if (NGameManager.sm_GameManager != null)
			current_game_mode = NGameManager.sm_GameManager.GetGameMode();



        #region FrontierMaintenance
        bool b_repeatgame = false;
        if (NRepeatGameInven.sm_Instance != null)
        {
            b_repeatgame = NRepeatGameInven.sm_Instance.IsRepeatGame(current_game_mode);
        }
        #endregion

        switch (current_game_mode)
		{
			case NGameMode.Adventure:
				break;
			case NGameMode.CrystalDungeon:
				break;
		}
		


		// An unselected troop falls back to troop 1. The same fallback appears in every sender
		// that uses the selected troop.
		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		if( troopsNo == NTroopsNo.TroopsNo_None )
		{
			troopsNo = NTroopsNo.TroopsNo_1;
		}

		// CheckGameStart's last step checks these currencies for fullness, and the player can skip
		// that warning with WealthPass.
		List<WealthType> listWealth = new List<WealthType>(){WealthType.Gold, WealthType.Ruby};
		// Always passes Adventure and the base troop, whatever mode the game manager reports.
		// StartAdventureGame is resolved by name when every check passes.
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.Adventure, TroopType.Troop_Base, troopsNo, listWealth, false, new NEventDelegate(this, "StartAdventureGame")));	
	}

	public void StartAdventureGame()
	{ 
		// Saves the last played world, difficulty, chapter and stage before the start process
		// begins; requires TryStageData to be non-null.
		NUserInstance.sm_Instance.LastAdvWorld				= (int)_tryGameData.TryStageData.m_World;
		NUserInstance.sm_Instance.LastLevelOfDifficulty		= (int)_tryGameData.TryStageData.m_LevelOfDifficulty;
		NUserInstance.sm_Instance.LastChapter				= (int)_tryGameData.TryStageData.m_Chapter;
		NUserInstance.sm_Instance.LastAdvStage				= (int)_tryGameData.TryStageData.m_StageIndex;
		NUserInstance.sm_Instance.SendWorldSaveData();

		Request_InGameCardInfos(TroopType.Troop_Base);
		
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureStart());
	}


	/// <summary>
	/// Ends repeat battles so that a failed start does not queue another automatic attempt.
	/// </summary>
	public void FailedStartAdventureGame()
	{
		if (NRepeatGameInven.sm_Instance != null)
		{
			NRepeatGameInven.sm_Instance.StopRepeatGame();
		}
	}
		
	/// <summary>
	/// Always returns true. Whether the game actually starts is decided later by the coroutine's
	/// dialogs.
	/// </summary>
	public bool SendStartEventGame()
	{
		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		if( troopsNo == NTroopsNo.TroopsNo_None )
		{
			troopsNo = NTroopsNo.TroopsNo_1;
		}

		List<WealthType> listWealth = new List<WealthType>(){WealthType.Gold, WealthType.Ruby};
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.Event, TroopType.Troop_Base, troopsNo, listWealth, false, new NEventDelegate(this, "StartEventGame")));
		
		return true;
	}

	public void StartEventGame()
	{
		Request_InGameCardInfos(TroopType.Troop_Base);		
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_EventStart());
	}
		
	public void SendStartCrystalDungeonGame()
	{
		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		if( troopsNo == NTroopsNo.TroopsNo_None )
		{
			troopsNo = NTroopsNo.TroopsNo_1;
		}

		string msg_body = string.Empty;
		string msg_header = string.Empty;
		// The out arguments are in header-then-body order here, and the charge box shows
		// msg_header.
		if (! NUserInstance.CheckWealthBalance(
				WealthType.Crystal
				, (int)_tryGameData.TryStageData.m_NeedCrystal
				, out msg_header
				, out msg_body))
		{
			// 크리스탈충전 해야됩니다.
			NProductData productData = NDataManager.sm_Instance.FindProductData(10401);
			if(productData != null)
			{
				NWealthChargeMsgBoxGui.Open(
					msg_header
					, NUtil.Localize("Format_WealthCharge_Ask_Crystal")
					, WealthType.Crystal
					, (uint)productData.m_RewardData.m_Rewards[0].GetCount(NRewardData.NRewardBase.CountType.Max)
					, WealthType.Ruby
					, (uint)productData.m_JewelPrice
					, new EventDelegate(this, "SendStartCrystalDungeonGame")
					, new EventDelegate(this, "EndGameStart"));
			}
			// Returns whether or not the charge box could open, and does not call EndGameStart.
			return;
		}		

		List<WealthType> listWealth = new List<WealthType>(){WealthType.Gold, WealthType.Ruby};
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.CrystalDungeon, TroopType.Troop_Base, troopsNo, listWealth, false, new NEventDelegate(this, "StartCrystalDungeonGame")));

	}

	public void StartCrystalDungeonGame()
	{
		Request_InGameCardInfos(TroopType.Troop_Base);
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CrystalDungeonStart());
	}

	public void SendStartQuestGame()
	{
		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		if( troopsNo == NTroopsNo.TroopsNo_None )
		{
			troopsNo = NTroopsNo.TroopsNo_1;
		}

		List<WealthType> listWealth = new List<WealthType>(){WealthType.Gold, WealthType.Ruby};
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.Quest, TroopType.Troop_Base, troopsNo, listWealth, false, new NEventDelegate(this, "StartQuestGame")));

	}

	public void StartQuestGame()
	{
		Request_InGameCardInfos(TroopType.Troop_Base);
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_QuestStageStart());
	}




	/// <summary>
	/// Checks run in this order: the season must be open, then at least one dagger, then a
	/// non-empty PvP deck. Only then is the stage data loaded and CheckGameStart started with Honor
	/// as the currency to check.
	/// </summary>
	public void SendStartPvpGame()
	{
		NTroopsNo troopsNo = NTroopsNo.TroopsNo_1;

		#region 시즌오픈정보 체크
		if (!NChallengeInven.sm_Instance.m_PvpInfo.IsSeason)
		{
			string msg = NUtil.Localize("TagChallengeCalculateSeason");
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), msg);	
			// Stops any running start check and any repeat mode, and clears the gate, so the
			// failed request leaves nothing pending.
			EndGameStart();
			return;
		}
		#endregion

		#region 단검 갯수 체크
		string msg_header = string.Empty;
		string msg_body = string.Empty;
		if (! NUserInstance.CheckWealthBalance(
			WealthType.Dagger
			, 1
			, out msg_body
			, out msg_header))
		{
			// 단검갯수 부족! 보석을 충전하시겠습니까?
			NProductData productData = NDataManager.sm_Instance.FindProductData(10402);
			if(productData != null)
			{
				NWealthChargeMsgBoxGui.Open(
					msg_body
					, NUtil.Localize("Format_WealthCharge_Ask_Dagger")
					, WealthType.Dagger
					, (uint)productData.m_RewardData.m_Rewards[0].GetCount(NRewardData.NRewardBase.CountType.Max)
					, WealthType.Ruby
					, (uint)productData.m_JewelPrice
					, new EventDelegate(this, "SendStartPvpGame")
					, new EventDelegate(this, "EndGameStart"));
			}
			return;
		}		
		#endregion

		#region 덱에 내 카드가 비어있는 경우
		if (NCardTroopInven.sm_Instance.TroopDic.EmptyTroop(TroopType.Troop_Pvp))
		{
			// The OK callback is OnNotifyNoDeckPvpGame, which loads the challenge deck scene.
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetPvpDeck"), this, "OnNotifyNoDeckPvpGame");
			EndGameStart();
			return;
		}
		#endregion
		
		int stageId = 5006; // 보여지는 덱구성은 여기 아님.
		// The stage record is loaded by a fixed id. If it is missing, CheckGameStart shows the
		// entry-not-possible message and ends through EndGameStart.
		this._tryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(stageId);

		List<WealthType> listWealth = new List<WealthType>(){WealthType.Honor};
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.Challenge, TroopType.Troop_Pvp, troopsNo, listWealth, false, new NEventDelegate(this, "StartPvpGame")));		
	}

	#region FrontierMaintenance
	public void SendStartRoadTrialGame()
	{
		NTroopsNo troopsNo = NTroopsNo.TroopsNo_1;
		
		if (NCardTroopInven.sm_Instance.TroopDic.EmptyTroop(TroopType.Troop_RoadTrial))
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetRoadTrialDeck"), this, "OnNotifyNoDeckRoadTrialGame");
			return;
		}


		// The stage follows the number of road trial stages cleared: a stageClearIndex of 3
		// selects START_STAGE_INDEX + 3.
		int stageId = NConstantsCS.RoadTrialDefine.START_STAGE_INDEX + NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex;
		// If the road trial inventory tests false, TryStageData keeps whatever stage was set
		// before.
		if (NRoadTrialInven.sm_Instance)
		{
			this._tryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(stageId);
		}
		List<WealthType> listWealth = new List<WealthType>() { WealthType.RedKey };
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.RoadTrial, TroopType.Troop_RoadTrial, troopsNo, listWealth, false, new NEventDelegate(this, "StartRoadTrialGame")));
	}

	public void StartRoadTrialGame()
	{
		Request_InGameCardInfos(TroopType.Troop_RoadTrial);
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialStart(false));
	}
	#endregion



	public void StartPvpGame()
	{
		// The first entry of a season sends a registration request first. Registration and the
		// start process are not sequenced, and both start without waiting for the other.
		if (! NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonJoin)
		{
			// 처음 시즌 참여시 등록요청 해줘야 함.
			NChallengeInven.sm_Instance.Request_PvpRegister();
		}

		Request_InGameCardInfos(TroopType.Troop_Pvp);
        
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpStartGame(false));
	}	

	/// <summary>
	/// Requests card details before checking the deck and skips CheckGameStart entirely, so none of
	/// the period, wealth or override checks apply to friend matches.
	/// </summary>
	public void SendStartPvpGameWithFriend()
	{
		Request_InGameCardInfos(TroopType.Troop_Pvp);

		NCardInstance[] decks = null;
		if (NCardTroopInven.sm_Instance != null
			&& NCardTroopInven.sm_Instance.TroopDic != null)
		{
			decks = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Pvp);
		}
        
		if (decks == null || decks.Length <= 0)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetPvpDeck"));	
			return;
		}


        // With no visit inventory, nothing is started and no message is shown.
        if (NVisitInven.sm_Instance != null)
		{
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendlyMatch(NVisitInven.sm_Instance.m_FriendInfo));                        
        }
	}

	public void OnNotifyNoDeckPvpGame()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ChallengeDeck;
		NManagerBase.sm_BaseInstance.LoadToSceneStage();
	}


	
    public void SendStartRaidGame()
	{
		NTroopsNo troopsNo = NTroopsNo.TroopsNo_1;

		// No currency list is passed, so the final fullness check receives null.
		// RaidExceptionCheck then decides between a free start and a paid start.
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.Raid, TroopType.Troop_Raid, troopsNo, null, false, new NEventDelegate(this, "RaidExceptionCheck")));
	}

	public void RaidExceptionCheck()
	{
		NRaidInstance temp_raid_inst = null;
		if (NRaidInven.sm_Instance)
		{
			// A raid is looked up by the selected raid sequence; a missing inventory or an unknown
			// sequence ends in the error message below.
			temp_raid_inst = NRaidInven.sm_Instance.FindToIndex(NRaidInven.sm_Instance.m_SelectRaidSeq);
		}

		// Exception
		if (temp_raid_inst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_RAID_GAME_START_RAID_INFO"));
			return;
		}

		// N회 이상일 경우... 굳이 Hp나 시간을 체크 할필요 없을 것같음... 시간의 경우 1) 만료 HP 체크
		if( temp_raid_inst.RaidData.AttackCount >= NConstantsCS.Raid.MAX_ATTACK_COUNT )
		{
			int need_ruby = (int)NConstantsCS.Raid.NEED_RUBY;
			string temp_msg = string.Format(NUtil.Localize("Raid_MSG_RubyStart"), need_ruby);
			NYNRubyMessageBox.OpenMessageBox(
				NUtil.Localize("Label_BattleMenu_Raid"), temp_msg, need_ruby, new NEventDelegate(this, "StartRaidGameByRuby"));
			return;
		}

		StartRaidGame();
	}

	public void StartRaidGame()
	{
		Request_InGameCardInfos(TroopType.Troop_Raid);
		// Pay type 0 is used for the normal path; StartRaidGameByRuby sends 1.
		byte temp_PayType = 0;		// 자유형 (0) / 강제형 (1)
		if (NRaidInven.sm_Instance)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RaidStartGame(NRaidInven.sm_Instance.m_SelectRaidSeq, temp_PayType));	
		}

		
	}

	public void StartRaidGameByRuby()
	{
		// 보석체크
		if (!NUserInstance.CheckWealthBalance(WealthType.Ruby, (int)NConstantsCS.Raid.NEED_RUBY, 2))
		{
			return;
		}

		// 정상 진행.
		Request_InGameCardInfos(TroopType.Troop_Raid);
		byte temp_PayType = 1;		// 자유형 (0) / 강제형 (1)
		if (NRaidInven.sm_Instance)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RaidStartGame(NRaidInven.sm_Instance.m_SelectRaidSeq, temp_PayType));
		}
	}

	public void OnNotifyNoDeckRaidGame()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_RaidDeck;
		NManagerBase.sm_BaseInstance.LoadToSceneStage();
	}

	public void SendStartInfinityTowerGame(int stageIndex)
	{
		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		if( troopsNo == NTroopsNo.TroopsNo_None )
		{
			troopsNo = NTroopsNo.TroopsNo_1;
		}				
		
		// Takes the stage from the given index. isRewardCheck is true, so CheckGameStart checks
		// the stage's reward currencies for fullness instead of a currency list.
		_tryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(stageIndex);
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.Infinity, TroopType.Troop_Base, troopsNo, null, true, new NEventDelegate(this, "StartInfinityTowerGame")));
		
	}

	public void StartInfinityTowerGame()
	{
		Request_InGameCardInfos(TroopType.Troop_Base);
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InfinityTowerStartGame());
	}

	public void SendStartInfinityDragonGame(int stageIndex)
	{
		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		if( troopsNo == NTroopsNo.TroopsNo_None )
		{
			troopsNo = NTroopsNo.TroopsNo_1;
		}				
		
		_tryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(stageIndex);
		// The Dragon mode's success callback is StartInfinityGoldGame.
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.Dragon, TroopType.Troop_Base, troopsNo, null, true, new NEventDelegate(this, "StartInfinityGoldGame")));		
	}

	public void StartInfinityGoldGame()
	{
		Request_InGameCardInfos(TroopType.Troop_Base);
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InfinityGoldStartGame());
	}

	/// <summary>
	/// Always returns true, like SendStartEventGame, and only gold is checked for fullness.
	/// </summary>
	public bool SendStartDailyDungeonGame()
	{
		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		if( troopsNo == NTroopsNo.TroopsNo_None )
		{
			troopsNo = NTroopsNo.TroopsNo_1;
		}

		List<WealthType> listWealth = new List<WealthType>(){WealthType.Gold};
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.DailyDungeon, TroopType.Troop_Base, troopsNo, listWealth, false, new NEventDelegate(this, "StartDailyDungeonGame")));		
		return true;
	}

	public void StartDailyDungeonGame()
	{
		Request_InGameCardInfos(TroopType.Troop_Base);
		// The day of week comes from the daily dungeon manager's selected entry, which must be set
		// before this runs.
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_DailyDungeonStart(NDailyDungeonManager.sm_Instance.SendData.m_selectDaily.DayOfWeek));
	}

	/// <summary>
	/// Starts the guild war directly, with no CheckGameStart checks.
	/// </summary>
	public void SendStartGuildGame(ulong guildSeq, NGuildGate guildGate)
	{
		Request_InGameCardInfos(TroopType.Troop_Base);
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildWarStartGame(guildSeq, guildGate));
	}
	
	

	/// <summary>
	/// Loads a fixed stage and goes straight to the game-view loading scene. StageStart is not
	/// called, so no cut scene is played and no deck experience snapshot is taken.
	/// </summary>
	public void SendStartGameView()
	{
		int stageId = 4999; // 보여지는 덱구성은 여기 아님.
		this._tryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(stageId);

		if (this._tryGameData.TryStageData == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"));	
			return;
		}

		this._tryGameData.m_TryGameState = NTryGameData.NTryGameState.TryGameState_Game;
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameViewLoading;
		NManagerBase.sm_BaseInstance.LoadToSceneStage();
		return;
	}
	#region FrontierMaintenance
	public void SendStartSurvivalGame()
	{
		// Fixed stage id for the survival mode. A missing stage record shows the
		// entry-not-possible message and returns.
		int stageId = 70000;
		this._tryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(stageId);

		if (this._tryGameData.TryStageData == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"));
			return;
		}

		#region 해골 갯수 체크
		string msg_header = string.Empty;
		string msg_body = string.Empty;
		// Needs at least one skull. The charge box has no cancel delegate, so declining does not
		// run EndGameStart.
		if (!NUserInstance.CheckWealthBalance(
			WealthType.Skull
			, 1
			, out msg_body
			, out msg_header))
		{
			// 해골갯수 부족! 보석을 충전하시겠습니까?
			NProductData productData = NDataManager.sm_Instance.FindProductData(10404);
			if (productData != null)
			{
				NWealthChargeMsgBoxGui.Open(
					msg_body
					, NUtil.Localize("Format_WealthCharge_Ask_Skull")
					, WealthType.Skull
					, (uint)productData.m_RewardData.m_Rewards[0].GetCount(NRewardData.NRewardBase.CountType.Max)
					, WealthType.Ruby
					, (uint)productData.m_JewelPrice
					, new EventDelegate(this, "SendStartSurvivalGame")
				);
			}

			return;
		}
		#endregion

		#region 덱에 내 카드가 비어있는 경우
		// An empty DeathTemple troop routes the OK button to OnNotifyNoDeckSurvivalGame, which
		// opens the survival deck scene.
		if (NCardTroopInven.sm_Instance.TroopDic.EmptyTroop(TroopType.Troop_DeathTemple))
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetPvpDeck"), this, "OnNotifyNoDeckSurvivalGame");
			return;
		}
		#endregion

		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.DeathTemple, TroopType.Troop_DeathTemple, NTroopsNo.TroopsNo_1, null, true, new NEventDelegate(this, "StartSurvival")));
	}
	public void StartSurvival()
	{
		Request_InGameCardInfos(TroopType.Troop_DeathTemple);
		// Passes the survival stage index that SendStartSurvivalGame loaded.
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalStart((int)_tryGameData.TryStageData.m_StageIndex));
	}

	public void OnNotifyNoDeckInvadeGame()
	{
		if (NSceneInvadeRootGui.sm_Instance != null)
		{
			// Asks the invade root GUI to switch its left toggle, using reservation value 1, when
			// that GUI exists.
			NSceneInvadeRootGui.sm_Instance.Check_LeftToggle_Reservation(1);
		}
	}
	public void OnNotifyNoDeckSurvivalGame()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SurvivalDeck;
		NManagerBase.sm_BaseInstance.LoadToSceneStage();
	}

	public void OnNotifyNoDeckRoadTrialGame()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_RoadTrialDeck;
		NManagerBase.sm_BaseInstance.LoadToSceneStage();

	}

    public void SendStartInvadeGame()
    {
        // Without the invade inventory or the data manager, the request is dropped silently.
        if (NInvadeInven.sm_Instance == null || NDataManager.sm_Instance == null)
        {
            return;
        }
		#region 덱에 내 카드가 비어있는 경우
		if (NCardTroopInven.sm_Instance.TroopDic.EmptyTroop(TroopType.Troop_Invade))
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetInvadeDeck"), this, "OnNotifyNoDeckInvadeGame");
			return;
		}
		#endregion

		int nStageIndex = NConstantsCS.InvadeDefine.START_INVADE_STAGE;

        NStageData stageData = NDataManager.sm_Instance.FindStageData(nStageIndex);
        if (stageData == null)
        {
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("마을이없음메세지"));
            return;
        }
        this.TryGameData.TryStageData = stageData;
        if (this.TryGameData.TryStageData == null)
            return;

		// For Invade, CheckGameStart reads the deck by troop type alone, ignoring the troop
		// number.
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.Invade, TroopType.Troop_Invade, NTroopsNo.TroopsNo_1, null, true, new NEventDelegate(this, "StartInvade")));
	}

    public void StartInvade()
    {
        Request_InGameCardInfos(TroopType.Troop_Invade);

        if (NSession.sm_Session != null)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeStart());
    }
	#endregion

	#region 각 프로세스 처리

	/// <summary>
	/// Each OnProcess_* method below only calls StageStart. Differences between modes therefore
	/// come from TryStageData: its game mode picks the deck to snapshot, and its cut scene picks
	/// the loading scene.
	/// </summary>
	public void OnProcess_AdventureStart()
	{
		StageStart();
	}


	public void OnProcess_EventStart()
	{
		StageStart();
	}
		
	public void OnProcess_CrystalDungeonStart()
	{
		StageStart();
	}

	public void OnProcess_QuestStageStart()
	{
		StageStart();
	}

	public void OnProcess_PvpStart()
	{
		StageStart();
	}

	#region FrontierMaintenance
	public void OnProcess_RoadTrialStart()
	{
		StageStart();
	}
	#endregion

	public void OnProcess_InvadeStart()
	{
		StageStart();
	}

	public void OnProcess_InfinityTowerStart()
	{
		StageStart();
	}

	public void OnProcess_InfinityGoldStart()
	{
		StageStart();
	}
    #region FrontierMaintenance
    public void OnProcess_SurvivalStart()
    {
        StageStart();
    }
    #endregion
	public void OnProcess_GuildInvadeStart()
	{
		StageStart();
	}
	
	public void OnProcess_DailyDungeonStart()
	{
		StageStart();
	}
	public void OnProcess_RaidStart()
	{
		StageStart();
	}
	public void OnProcess_GuildWarStart()
	{
		StageStart();
	}

	public void OnProcess_StoryStart()
	{
		StageStart();
	}

	public void ApplyGameStart()
	{
	}
	#endregion

	/// <summary>
	/// Returns a star grade from 1 to 3. Only Adventure and Story are graded, while every other
	/// mode and a missing game manager give 1.
	/// </summary>
	public byte CalculationGameClear(NGameMode game_mode, NLevelOfDifficulty levelOfDifficulty = NLevelOfDifficulty.Easy)
	{
		// 결과를 계산한다.
		if (NGameManager.sm_GameManager == null)
		{
			return 1;
		}

		byte result = 1;
		switch (game_mode)
		{
			case NGameMode.Adventure:
			case NGameMode.Story:
				// Starts as true, so with no deck manager or player list the grade is computed as
				// if a player had died.
				bool isPlayerDie = true;	// 플레이어 전중에 한명이라도 살아있으면 2성 이상이다.
				if (NDeckManager.sm_Instance != null 
					&& NDeckManager.sm_Instance.m_PlayerList != null)
				{
					// 웨이브 갯수가 0일때는 마스터 정보가 없어서 에러가 본다.
					isPlayerDie = false;					
					foreach(NPlayerStateInfo pInfo in NDeckManager.sm_Instance.m_PlayerList)
					{
						// Players whose card is not in the player's own inventory are skipped, so
						// only the player's cards decide survival. An empty list leaves
						// isPlayerDie false.
						if (NCardTroopInven.sm_Instance == null 
							|| NCardTroopInven.sm_Instance.TroopDic == null
							|| NCardTroopInven.sm_Instance.TroopDic.FindCardInst(pInfo.m_Player.CardInst.Card_Seq) == null)
						{
							continue;
						}
						// A live player with a valid card keeps the scan going; the first player
						// failing this test marks a death and stops the scan.
						if (pInfo.m_Player != null 
							&& pInfo.m_Player.CardInst != null
							&& pInfo.m_Player.CardInst.BaseInfo != null
							&& pInfo.m_Player.CardInst.Card_Seq > 0 
							&& pInfo.m_Player.m_PlayerState == NPlayerState.Live)
						{
							continue;
						}

						isPlayerDie = true;			// 전부 죽었나봐.
						break;
					}
				}

				// 게임 모드 별로 부분을 처리 합니다.
				float[] levelTime = new float[2] {0f, 0f};
				// idx is the upper index of this difficulty's pair of limits, and the length check
				// ensures both entries exist. For enum value 1, idx is 3, so the table needs at
				// least 4 entries and [2] and [3] are read.
				int idx = ((int)levelOfDifficulty + 1) * 2 - 1;
				if (NConstantsCS.AdventureDefine.ADVENTURE_CLEARTIME.Length > idx)
				{
					// [0] is the time limit for three stars and [1] the limit for two stars after
					// a death. When the table is too short, both limits stay 0, so any positive
					// play time gives 2 stars alive and 1 star after a death.
					levelTime[0] = System.Convert.ToSingle(NConstantsCS.AdventureDefine.ADVENTURE_CLEARTIME[(int)levelOfDifficulty * 2]);
					levelTime[1] = System.Convert.ToSingle(NConstantsCS.AdventureDefine.ADVENTURE_CLEARTIME[(int)levelOfDifficulty * 2 + 1]);
				}

				// 게임시간이 해당시간보다 클경우 가능한 등급이 결정이 됨. 시간체크씀.			
				float playTime = (NGameManager.sm_GameManager != null) ? NGameManager.sm_GameManager.m_fPlayTime : levelTime[1] + 1f;

				// With limits of 60 and 120: alive at 50s gives 3 stars and alive at 90s gives 2.
				// A death with a time of 100s gives 2 stars, and a death with a time of 130s gives
				// 1.
				if (isPlayerDie)
				{
					if (playTime <= levelTime[1])	// 죽었는데 시간내 클리어로 2성
					{
						result = 2;
					}
					else							// 죽었으면 1성
					{
						result = 1;
					}
				}
				else
				{
					if (playTime <= levelTime[0])	// 땡큐 3성
					{
						result = 3;
					}
					else							// 시간초과로 2성 
					{
						result = 2;
					}
				}

				//튜토리얼 스테이지면, 플레이어 클리어시간에 관계없이 별갯수 3으로 출력한다.(초보자에게 배려)
				if (TryGameData != null
					&& TryGameData.TryStageData != null
					&& TryGameData.TryStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Easy
					&& TryGameData.TryStageData.m_Chapter <= 1
					&& TryGameData.TryStageData.m_Slot <= 4)
				{
					// Easy stages in chapter 1 or below with slot 4 or below always get 3 stars,
					// overriding both time and deaths. This applies to Story as well as Adventure.
					result = 3;
				}
				
				break;
		}

		return result;
	}

	public void SendStartStoryGame()
	{
		Debug.Log("SendStartStoryGame");

		// Without stage data the request returns silently, without a message or EndGameStart.
		if (_tryGameData.TryStageData == null)
			return;

		NTroopsNo troopsNo = NTroopsNo.TroopsNo_1;

		string msg_body = string.Empty;
		string msg_header = string.Empty;
		if (! NUserInstance.CheckWealthBalance(
				WealthType.Crystal
				, (int)_tryGameData.TryStageData.m_NeedCrystal
				, out msg_header
				, out msg_body))
		{
			// 크리스탈충전 해야됩니다.
			NProductData productData = NDataManager.sm_Instance.FindProductData(10401);
			if(productData != null)
			{
				NWealthChargeMsgBoxGui.Open(
					msg_header
					, NUtil.Localize("Format_WealthCharge_Ask_Crystal")
					, WealthType.Crystal
					, (uint)productData.m_RewardData.m_Rewards[0].GetCount(NRewardData.NRewardBase.CountType.Max)
					, WealthType.Ruby
					, (uint)productData.m_JewelPrice
					, new EventDelegate(this, "SendStartStoryGame")
				);
			}
			return;
		}

		// Story checks base troop 1 only. The OK callback is OnNotifyNoDeckPvpGame, which loads
		// the challenge deck scene.
		if (NCardTroopInven.sm_Instance.TroopDic.Empty(NTroopsNo.TroopsNo_1))
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetDeck"), this, "OnNotifyNoDeckPvpGame");
			return;
		}

		List<WealthType> listWealth = new List<WealthType>(){WealthType.Gold, WealthType.Ruby};
		// Goes through CheckGameStart straight to StartStoryGame. The required and forbidden hero
		// checks in CheckStoryGame are not part of this path.
		m_currentRoutine = StartCoroutine(CheckGameStart(_tryGameData.TryStageData, NGameMode.Story, TroopType.Troop_Base, troopsNo, listWealth, false, new NEventDelegate(this, "StartStoryGame")));
	}

	/// <summary>
	/// Runs the story hero checks and discards whether the game started.
	/// </summary>
	public void SetStoryGame()
	{
		CheckStoryGame();
	}

	public bool CheckStoryGame()
	{
		// Returns false without a message when the stage has no story entry; TryStageData must be
		// non-null.
		NStoryData storyData = NDataManager.sm_Instance.FindStoryDataMap((int)_tryGameData.TryStageData.m_StageIndex);
		if (storyData == null)
			return false;

		// 1번 부대에 꼭 있어야 하는 영웅 체크
		List<NCardData> cardDataList = new List<NCardData>();
		for (int i = 0; i < storyData.NeedHeros.Length; i++)
		{
			int needHero = storyData.NeedHeros[i];
			// Entries of 0 or below are empty places. Each required hero group missing from base
			// troop 1 is collected for the message.
			if (needHero > 0 && !NCardTroopInven.sm_Instance.TroopDic.ExistCardGroup(TroopType.Troop_Base, NTroopsNo.TroopsNo_1, needHero))
			{
				NCardData cardData = NDataManager.sm_Instance.FindCardData(needHero);
				if (cardData != null)
					cardDataList.Add(cardData);
			}
		}

		// Names are joined with a trailing space after each, e.g. two heroes give "A B ". Missing
		// required heroes block the start with an OK box only.
		if (cardDataList.Count > 0)
		{
			string names = string.Empty;
			for (int i = 0; i < cardDataList.Count; i++)
			{
				names = names + cardDataList[i].GetCardNameNS() + " ";
			}
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("[ff0000]{0}[ffffff] 영웅이 1번 부대에 참가해야 됩니다."), names));
			return false;
		}

		// 1번 부대에 있으면 안되는 영웅 체크
		cardDataList.Clear();
		for (int i = 0; i < storyData.LockHeros.Length; i++)
		{
			int lockHero = storyData.LockHeros[i];
			// A forbidden hero group present in base troop 1 does not block the start. It opens a
			// yes/no box whose Yes starts the story game anyway.
			if (lockHero > 0 && NCardTroopInven.sm_Instance.TroopDic.ExistCardGroup(TroopType.Troop_Base, NTroopsNo.TroopsNo_1, lockHero))
			{
				NCardData cardData = NDataManager.sm_Instance.FindCardData(lockHero);
				if (cardData != null)
					cardDataList.Add(cardData);
			}
		}

		if (cardDataList.Count > 0)
		{
			string names = string.Empty;
			for (int i = 0; i < cardDataList.Count; i++)
			{
				names = names + cardDataList[i].GetCardNameNS() + " ";
			}
			NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("[ff0000]{0}[ffffff] 금지된 영웅이 있습니다. 그래도 하시겠습니까?"), names), new NEventDelegate(this, "StartStoryGame"));
			// Returns false even though the player can still start through the Yes button.
			return false;
		}

		// Starts directly with no CheckGameStart, so period, override and wealth checks do not run
		// on this path.
		StartStoryGame();
		return true;
	}

	public void StartStoryGame()
	{
		NUserInstance.sm_Instance.LastStoryWorld				= (int)_tryGameData.TryStageData.m_World;
		NUserInstance.sm_Instance.LastStoryLevelOfDifficulty	= (int)_tryGameData.TryStageData.m_LevelOfDifficulty;
		NUserInstance.sm_Instance.LastStoryChapter				= (int)_tryGameData.TryStageData.m_Chapter;
		NUserInstance.sm_Instance.LastStoryStage				= (int)_tryGameData.TryStageData.m_StageIndex;
		NUserInstance.sm_Instance.SendStorySaveData();

		Request_InGameCardInfos(TroopType.Troop_Base);

		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_StoryStart());
	}
	
	#region 게임시작시 체크하는 부분
	/// <summary>
	/// Cancel path shared by every dialog's No or OK-on-failure. It stops the start coroutine,
	/// clears the dialog's waiting state, ends repeat battles and closes the gate. The pass flags
	/// on the user instance are left unchanged.
	/// </summary>
	void EndGameStart()
	{		
		if (m_currentRoutine != null)
		{
			StopCoroutine(m_currentRoutine);
		}
		m_currentRoutine = null;

		if (NStartAdventureGameDlg.sm_Instance)
		{
			NStartAdventureGameDlg.sm_Instance.m_WaitForServer = false;
		}

		if (NRepeatGameInven.sm_Instance != null)
		{
			NRepeatGameInven.sm_Instance.StopRepeatGame();
		}

		m_bNextStep = false;
	}
	
	/// <summary>
	/// The pass methods below set a flag on the user instance and then reopen the gate.
	/// CheckGameStart reads these flags when it starts, so once set, later start attempts skip that
	/// check; nothing in this class clears them.
	/// </summary>
	void WealthPass()
	{
		if (NUserInstance.sm_Instance)
		{
			NUserInstance.sm_Instance.m_AdventureWealthPass = true;
		}
		
		NextGameStartCheck();
	}
	
	void PeroidCardPass()
	{
		if (NUserInstance.sm_Instance)
		{
			NUserInstance.sm_Instance.m_AdventurePeriodCardPass = true;
		}
		
		NextGameStartCheck();
	}
	
	void PeroidItemPass()
	{
		if (NUserInstance.sm_Instance)
		{
			NUserInstance.sm_Instance.m_AdventurePeriodItemPass = true;
		}
		
		NextGameStartCheck();
	}
	
	void OverridePass()
	{
		if (NUserInstance.sm_Instance)
		{
			NUserInstance.sm_Instance.m_AdventureOverridePass = true;
		}
		
		NextGameStartCheck();
	}
	
	/// <summary>
	/// The gate reopens 0.5 seconds after the dialog callback, and the waiting loop notices at the
	/// next end of frame.
	/// </summary>
	void NextGameStartCheck()
	{
		StartCoroutine(NextCheck(0.5f));
	}
	
	public IEnumerator NextCheck(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		
		m_bNextStep = true;
	}
	#endregion

	#region 시나리오 모드 관련
	// 카드 강화
	public void ProcWaveLevelUp()
	{
		// For each snapshotted card it compares the level implied by the stored wave experience
		// with the card's current level. Each gain shows an effect and refreshes the player's
		// stats. It also records max-level achievements and reports Deck_Strength if any card
		// gained a level. The stored experience is not updated here, so calling it twice without
		// UpdateWaveDeckExp repeats the effects.
		if (_deckWaveExps == null || _deckWaveExps.Length == 0)
			return;
						
		// 경험치 체크하여 레벨업 처리
		
		bool check = false;

		List<NAchieveInven.AchieveCondition> list = new List<NAchieveInven.AchieveCondition>();
		
		foreach (NCardExpInfo expInfo in _deckWaveExps)
		{
			if (expInfo == null)
				continue;

			NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(expInfo.m_Guid);
			if (cardInst == null)
				continue;

			// 원정게임 방해까끄 같은 별도 계산에 의해 게임 진행중 카드 레벨업이 일어날경우 막기.
			int preLevel = NDataManager.GetCardLevel(cardInst.GetCardGrade(), expInfo.m_Exp, cardInst.m_CardTranscendence);

			// preLevel is derived from grade, stored experience and transcendence. A stored level
			// of 9 against a current Level of 10 counts as a level-up, and levels gained by other
			// means during play are caught the same way.
			if (cardInst.Level > preLevel)
			{
				// 레벨이되었다. 이팩을 준다.
				UnityEngine.GameObject objLevelUp= AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fx_levelUp.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
				if (objLevelUp != null)
				{
					UnityEngine.GameObject objRet = Instantiate(objLevelUp);
					if (objRet != null)
					{
						NPlayerStateInfo player = NDeckManager.sm_Instance.FindPlayerStateInfo(cardInst.Card_Seq);
						if (player != null)
						{
							// Parenting at zero local position makes the effect follow the
							// player's origin.
							objRet.transform.parent = player.m_Player.transform;
							objRet.transform.localPosition = Vector3.zero;
							//생존 상태일 경우만 레벨업으로 체력 변경한다.
							if(player.m_Player.m_PlayerState == NPlayerState.Live)
							{
								// Only living players are refilled to full HP and mana, so a dead
								// card's level-up does not restore it. The gauge below updates for
								// all players.
								player.m_Player.m_Ability.Hp = player.m_Player.m_Ability.GetTotalLifeMax();
								player.m_Player.m_Ability.Mana = player.m_Player.m_Ability.GetTotalManaMax();
							}
							player.m_VitalGauge.UpdateLevel();
						}
					}
				}

				// 게임이 만렙되는 경우를 체크
				check = true;
				// A card counts as reaching the cap only on crossing it. With a cap of 60, going
				// from 59 to 60 counts, but going from 60 to 61 does not, because preLevel is
				// already at the cap.
				if (preLevel < NConstantsCS.Restriction.MaxCardLevel)
				{
					if (cardInst.Level >= NConstantsCS.Restriction.MaxCardLevel)
					{
						// The condition holds the card index with a count of 1, and a notification
						// shows the card name.
						list.Add(new NAchieveInven.AchieveCondition(cardInst.m_CardIndex, 1));

						// 이게임에 들어있는건 만렙!이여 ㅋㅋ 알림창에도 보여준다.
						if (NNotifyInven.sm_Instance != null)
						{
							NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.CardLevelMax, cardInst.GetCardName());
						}
					}
				}
			}
		}

		// 업적체크
		if (NAchieveInven.sm_Instance != null)
		{
			if (list.Count > 0)
			{
				// The same list feeds both max-level achievement types.
				NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Hero_SystemMaxLevel, list.ToArray());
				NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Hero_MaxLevel, list.ToArray());
			}

			// 레벨업이 하나라도 있으면 덱강화 완료
			if (check == true)
			{
				// Reported once per call when any card leveled, regardless of how many cards did.
				NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Deck_Strength, 0, 1);
			}
		}
	}
	#endregion

    public enum NDropRewardType : int
    {
        /// <summary>
        /// Drop fills TryGameData.m_DropInfo, and Trap fills m_EpicDropInfo.
        /// </summary>
        Drop = 0,
        Trap = 1
    }

    /// <summary>
    /// 전투 종료 후 드랍된 보상 정보를 Try Game Data에 갱신해준다.
    /// </summary>
    /// <param name="dropRewardType">보상해 해당하는 월드 타입 (일반보상, 심층부보상)</param>
    /// <param name="dropRewardInfo">보상 정보</param>
    public void UpdateDropRewardInfo(NDropRewardType dropRewardType, NetDropRewardInfo dropRewardInfo)
    {
        // A null index list leaves the previous array in place, and the flag array is then sized
        // from that kept array. Three card indices give m_DropCardList of length 3 and flags
        // [false,false,false]. Trap copies gold but not ruby.
        if (TryGameData != null && dropRewardInfo != null)
        {
            switch (dropRewardType)
            {
                case NDropRewardType.Drop:
                    //NDropInfo type
                    TryGameData.m_DropInfo.m_DropGold = dropRewardInfo.is_drop_gold;
                    TryGameData.m_DropInfo.m_DropRuby = dropRewardInfo.is_drop_ruby;
                    if (dropRewardInfo.drop_card_indices != null)
                    {
                        TryGameData.m_DropInfo.m_DropCardList = dropRewardInfo.drop_card_indices.ConvertAll<int>(Convert.ToInt32).ToArray();						
                    }
                    if (TryGameData.m_DropInfo.m_DropCardList != null 
                        && TryGameData.m_DropInfo.m_DropCardList.Length > 0)
                    {
                        TryGameData.m_DropInfo.m_DropCardFlagList = new bool[TryGameData.m_DropInfo.m_DropCardList.Length];
                        for (int i = 0; i < TryGameData.m_DropInfo.m_DropCardFlagList.Length; i++)
                        {
                            TryGameData.m_DropInfo.m_DropCardFlagList[i] = false;
                        }
                    }
                    if (dropRewardInfo.drop_item_indices != null)
                    {
                        TryGameData.m_DropInfo.m_DropItemList = dropRewardInfo.drop_item_indices.ConvertAll<int>(Convert.ToInt32).ToArray();
                    }
                    if (TryGameData.m_DropInfo.m_DropItemList != null 
                        && TryGameData.m_DropInfo.m_DropItemList.Length > 0)
                    {
                        TryGameData.m_DropInfo.m_DropItemFlagList = new bool[TryGameData.m_DropInfo.m_DropItemList.Length];
                        for (int i = 0; i < TryGameData.m_DropInfo.m_DropItemFlagList.Length; i++)
                        {
                            TryGameData.m_DropInfo.m_DropItemFlagList[i] = false;
                        }
                    }
                    break;
                case NDropRewardType.Trap:
                    //NEpicDropInfo type
                    TryGameData.m_EpicDropInfo.m_DropGold = dropRewardInfo.is_drop_gold;
                    if (dropRewardInfo.drop_card_indices != null )
                    {
                        TryGameData.m_EpicDropInfo.m_DropCardList = dropRewardInfo.drop_card_indices.ConvertAll<int>(Convert.ToInt32).ToArray();
                    }
                    if (TryGameData.m_EpicDropInfo.m_DropCardList != null
                        && TryGameData.m_EpicDropInfo.m_DropCardList.Length > 0)
                    {
                        TryGameData.m_EpicDropInfo.m_DropCardFlagList = new bool[TryGameData.m_EpicDropInfo.m_DropCardList.Length];
                        for (int i = 0; i < TryGameData.m_EpicDropInfo.m_DropCardFlagList.Length; i++)
                        {
                            TryGameData.m_EpicDropInfo.m_DropCardFlagList[i] = false;
                        }
                    }
                    if (dropRewardInfo.drop_item_indices != null)
                    {
                        TryGameData.m_EpicDropInfo.m_DropItemList = dropRewardInfo.drop_item_indices.ConvertAll<int>(Convert.ToInt32).ToArray();
                    }
                    if (TryGameData.m_EpicDropInfo.m_DropItemList != null
                        && TryGameData.m_EpicDropInfo.m_DropItemList.Length > 0)
                    {
                        TryGameData.m_EpicDropInfo.m_DropItemFlagList = new bool[TryGameData.m_EpicDropInfo.m_DropItemList.Length];
                        for (int i = 0; i < TryGameData.m_EpicDropInfo.m_DropItemFlagList.Length; i++)
                        {
                            TryGameData.m_EpicDropInfo.m_DropItemFlagList[i] = false;
                        }
                    }
                    break;
            }
        }
    }


	// 덱 강제 치환 (다른 부대 카드 포함 될 수 있습니다.)
    public NCardInstance CheckOverrideDeck(TroopType troopType = TroopType.None, NTroopsNo troopsNo = NTroopsNo.TroopsNo_None, string func = null)
	{
		// Returns null unless both a troop type and a troop number are given.
		if (troopsNo == NTroopsNo.TroopsNo_None || troopType == TroopType.None)
		{
			return null;
		}

		if (_tryGameData.TryStageData != null && _tryGameData.TryStageData.m_OverrideDeckIdxList != null)
		{		
			// 클리어를 했는지 여부 체크
			bool bWork = true;
			// Once the stage is cleared, bWork is false and the whole scan is skipped, so override
			// replacement applies only to uncleared stages.
			if (NUserInstance.sm_Instance && NUserInstance.sm_Instance.IsClearStage(_tryGameData.TryStageData))
			{
				bWork = false;
			}			

			if (bWork)
			{			
				// Returns the first deck card, in slot order, whose card group matches any
				// override entry's card group. With func set, a yes/no box is opened with func as
				// the Yes callback; CheckGameStart passes no func and opens its own box.
				NCardInstance[] cardInstArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(troopType, troopsNo);
				if (cardInstArray != null)
				{
					foreach (NCardInstance cardInst in cardInstArray)
					{
						if (cardInst == null)
							continue;

						foreach (NOverrideDeck cardIndexData in _tryGameData.TryStageData.m_OverrideDeckIdxList)
						{
							if (cardIndexData == null)
								continue;

							NCardData cardData = null;
							if (NDataManager.sm_Instance)
							{
								cardData = NDataManager.sm_Instance.FindCardData(cardIndexData.m_CardIndex);
							}

							if (cardData == null)
								continue;

							if (cardIndexData.m_Once)
							{
								// 1회만 해당되는 거라 클리어하지 않았을 경우 강제로 제외
								if (! bWork)
								{
									continue;
								}
							}

							if (cardData.m_CardGroup == cardInst.CardData.m_CardGroup)
							{
								// 혹시 일치하는 카드가 있으면 변경된다고 뛰어줌.
								if (func != null)
								{
									NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_AdventureAdd_Name"), string.Format(NUtil.Localize("Message_AdventureAdd"), cardInst.GetCardName()), new NEventDelegate(this, func));	
								}
								return cardInst;
							}
						}
					}
				}
			}
		}

		return null;
	}

	public bool CheckSpawnCardInst(NStageData stageData, NCardInstance cardInst)
	{
		// Returns false for null inputs or expired cards, and for Story stages whose LockHeros
		// list contains the card's group. Otherwise it returns true.
		if (cardInst == null || stageData == null)
		{
			return false;
		}

		// 기간체크
		if (cardInst.GetPeriodEndCheck())
		{
			return false;
		}

		// 모드에 따른 체크
		NGameMode gameMode = stageData.m_GameMode;
		switch (gameMode)
		{
			case NGameMode.Story:
				NStoryData storyData = NDataManager.sm_Instance.FindStoryDataMap((int)stageData.m_StageIndex);
				if (storyData != null)
				{
					if (storyData.LockHeros != null)
					{
						foreach(int lockHero in storyData.LockHeros)
						{
							// LockHeros entries of 0 or below are empty places and never match.
							if (lockHero <= 0)
								continue;

							// 해당카드가 있는지 체크
							if (cardInst.CardData.m_CardGroup == lockHero)
								return false;
						}
					}
				}

				break;
		}

		return true;
	}

	/// <summary>
	/// Runs the shared pre-start checks in order: stage exists, deck not empty, expired cards,
	/// override cards (Adventure only), then currency or reward fullness. Each check can pause on a
	/// dialog, and eventGo runs only after every pause is passed; any cancel ends the coroutine
	/// through EndGameStart.
	/// </summary>
	public IEnumerator CheckGameStart(NStageData stageData, NGameMode gameMode, TroopType troopType, NTroopsNo troopsNo
		, List<WealthType> wealthTypeList = null, bool isRewardCheck = false, NEventDelegate eventGo = null)
	{
		Debug.Log("CheckGameStart");
		
		// The gate starts open; each failing check below closes it before opening its dialog.
		m_bNextStep = true;
	
		bool	bPeroidCardPass = false;
		bool	bPeroidItemPass = false;
		bool	bWealthPass		= false;
		bool	bOverridePass	= false;
		bool	bTutorial		= false;
		
		if (NUserInstance.sm_Instance != null)
		{
			bTutorial = NUserInstance.sm_Instance.IsForceTutorial();
		}
		// Resetting the state to None is what lets StageStart choose the cut scene branch later.
		TryGameData.m_TryGameState = NTryGameData.NTryGameState.TryGameState_None;
		if (NUserInstance.sm_Instance)
		{
			// The pass flags are read once here, so passes granted by earlier attempts skip those
			// checks in this run.
			bPeroidCardPass		= NUserInstance.sm_Instance.m_AdventurePeriodCardPass;
			bPeroidItemPass		= NUserInstance.sm_Instance.m_AdventurePeriodItemPass;
			bWealthPass			= NUserInstance.sm_Instance.m_AdventureWealthPass;
			bOverridePass		= NUserInstance.sm_Instance.m_AdventureOverridePass;
		}
		
		// 입장불가 
		if (stageData == null)
		{
			m_bNextStep = false;
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"), this, "EndGameStart");	
		}
		// For a missing stage the loop waits; the OK button calls EndGameStart, which stops this
		// coroutine, so it never resumes.
		while (! m_bNextStep)
		{
			yield return new WaitForEndOfFrame();
		}

		// 덱에 카드가 있는지 여부 체크
		if (NCardTroopInven.sm_Instance)
		{
			// All later checks and the final callback sit inside the card inventory test, so
			// without an inventory the coroutine ends without starting anything.
			List<NCardInstance> cardInstList = new List<NCardInstance>();
			if (troopType == TroopType.Troop_Invade)
			{
				cardInstList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_Invade);
			}
			else
			{
				cardInstList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(troopType, troopsNo);
			}

			// An empty or missing deck shows an OK box that ends the attempt.
			if (cardInstList == null || cardInstList.Count == 0)
			{
				m_bNextStep = false;
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetDeck"), this, "EndGameStart");
			}
			while (! m_bNextStep)
			{
				yield return new WaitForEndOfFrame();
			}

			// 기간이 지난 카드 체크 여부
			if (cardInstList != null)
			{
				// Skipped entirely when the period-card pass flag is set.
				if (! bPeroidCardPass)
				{
					// 기간 지난건 없을까?
					int		prePeriodCnt	= 0;

					foreach (NCardInstance cardInst in cardInstList)
					{
						if (cardInst != null && cardInst.GetPeriodEndCheck())
						{
							prePeriodCnt++;
						}
					}
					
					if (prePeriodCnt > 0)
					{
						m_bNextStep = false;
						// With 5 deck cards of which 2 are expired, a yes/no box lets the player
						// continue via PeroidCardPass. With all 5 expired, only an OK box appears
						// and the attempt ends.
						if (prePeriodCnt == cardInstList.Count)
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
								NUtil.Localize("Period_MSG_EndAll"), 
								this, "EndGameStart");	
						}
						else
						{
							// 예/아니오 창 처리
							NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Period_MSG_CantEntrance"), new NEventDelegate(this, "PeroidCardPass"), new NEventDelegate(this, "EndGameStart"));
						}
					}
				}
			}	
			while (! m_bNextStep)
			{
				yield return new WaitForEndOfFrame();
			}

			// 덱에 강제교체카드 체크 (현재는 원정만 체크함)
			if (gameMode == NGameMode.Adventure)
			{
                // Only Adventure checks override cards. A match pauses on a yes/no box unless the
                // override pass is already set, and Yes continues via OverridePass.
                NCardInstance cardInst = CheckOverrideDeck(troopType, troopsNo);
				if (cardInst != null)
				{
					if (!bOverridePass)
					{
						m_bNextStep = false;
						NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_AdventureAdd_Name"), string.Format(NUtil.Localize("Message_AdventureAdd"), cardInst.GetCardName()), new NEventDelegate(this, "OverridePass"), new NEventDelegate(this, "EndGameStart"));						
					}
				}

				while (!m_bNextStep)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			
			// 경고창
			if (NUserInstance.sm_Instance)
			{
				// Skipped when the wealth pass flag is set, but the wait loop below still runs and
				// passes straight through with the gate open.
				if (!bWealthPass)
				{
					// 결과창을 띄우려는 재화가 가득찬지 여부 체크
					string msg = string.Empty;
					if (isRewardCheck)
					{
						// Reward mode checks the stage's reward currencies. A full currency ends
						// the attempt with an OK box and offers no pass.
						if (NUserInstance.sm_Instance && stageData.m_RewardData != null && ! NUserInstance.sm_Instance.CheckWealthType(stageData.m_RewardData, gameMode, out msg))
						{
							m_bNextStep = false;
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Tower_GoodsFullChk"), msg), this, "EndGameStart");
						}
					}
					else
					{
						// List mode checks the given currencies. A full one opens a yes/no box
						// whose Yes continues via WealthPass.
						if (! NUserInstance.sm_Instance.CheckWealthType(wealthTypeList, gameMode, out msg))
						{
							m_bNextStep = false;
							NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Adventure_GoodsFullChk"), msg), new NEventDelegate(this, "WealthPass"), new NEventDelegate(this, "EndGameStart"));
						}
					}
				}
				while (! m_bNextStep)
				{
					yield return new WaitForEndOfFrame();
				}
	
			}
			
			// Waits one more frame before firing the callback. The gate is open here because every
			// loop above exits only when it is, and a null eventGo means the checks run without
			// starting a game.
			yield return null;

			// 정상
			if (m_bNextStep && eventGo != null)
			{
				eventGo.Execute();
			}
		}
	}
}
