/*
 * Drives the daily dungeon selection screen: it shows one slot per day, difficulty toggles, the
 * boss card and the reward (a card or gold). Day and difficulty choices are written to the shared
 * SendData of NDailyDungeonManager.sm_Instance. The card and reward views are then rebuilt from
 * that selection using stage, troop and card lookups in NDataManager. Awake must run before other
 * objects use sm_Instance. Start assigns dungeon data to the slots, so Init_DailyObject and
 * UpdateDifficulty only find matches after Start has run.
 */
using System;
using UnityEngine;

public class NSceneDailyDungeonRootGui : NSceneRootGuiBase {
	/// <summary>
	/// Static handle to this screen, set in Awake and cleared in OnDestroy; if two instances exist,
	/// the last one to wake wins.
	/// </summary>
	public static NSceneDailyDungeonRootGui sm_Instance = null;

	public NDailyChagePresentGui	m_WorldChapterChangePresentGu;
	public NDailyObjectGui[]		m_DailyObjectList;

	public UIToggle[] m_TogglesDifficultySelect;

	public NUpdateCardInstInfo		m_RewardCard;
	public NUpdateCardInstInfo[]	m_BossMonster;

	public UISprite[]	m_spRewardGolds;
	public UILabel		m_lbRewardGolds;

	[HideInInspector]
	public NLevelOfDifficulty m_Difficulty;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start () {
		base.Start ();

		if(m_WorldChapterChangePresentGu != null)
			m_WorldChapterChangePresentGu.gameObject.SetActive(false);

		if(m_TogglesDifficultySelect != null)
		{
			// Clamping with the value itself as the upper bound only lifts negative values to 0;
			// the length check below then rejects indexes past the toggle array.
			int index = Mathf.Clamp((int)m_Difficulty, 0, (int)m_Difficulty);
			if(index < m_TogglesDifficultySelect.Length && m_TogglesDifficultySelect[index] != null)
				m_TogglesDifficultySelect[index].value = true;
		}

		// 오브젝트 정보 선출력
		if(m_DailyObjectList != null)
		{
			// Slots are filled in data-list order. Extra data entries beyond the slot count are
			// dropped, and extra slots keep whatever data they already had.
			for(int i = 0 ; i < NDataManager.sm_Instance.DATA_DAILY_DUNGEON_LIST.Count; ++i)
			{
				NDailyDungeonData DailyDungeonData = NDataManager.sm_Instance.DATA_DAILY_DUNGEON_LIST[i];
				if(m_DailyObjectList != null && m_DailyObjectList.Length > i)
				{
					m_DailyObjectList[i].DungeonData = DailyDungeonData;
				}
			}
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		sm_Instance = null;
	}

	// DayOfWeek에서 index 뽑는법
	int GetDayOfWeakToIndex(System.DayOfWeek Week)
	{
		// Maps DayOfWeek, where Sunday is 0, to a Monday-first index: Monday (1) gives 0, Saturday
		// (6) gives 5, and Sunday gives 6.
		int result = -1;

		switch(Week)
		{
		case DayOfWeek.Sunday:
			{
				result = 6;
			}break;
		default:
			{
				result = (int)Week-1;
			}break;
		}
		return result;
	}

	int GetDayOfWeakToIndex(DateTime time)
	{
		return GetDayOfWeakToIndex(time.DayOfWeek);
	}

	void UpdateSceneDailyDungeonRootGui()
	{
		Build_CardInfo();
	}

	public void UpdateTempleOccupation(int temple)
	{
	}

	public void ChangeWorldChapter(int selectedChapter)
	{
		// The selectedChapter argument is not used; any chapter request just opens the change
		// presentation with false.
		OnNotify_ChapterChangePresent(false);
	}

	public void OnClick_WorldChapter(int chapter)
	{
		ChangeWorldChapter(chapter);
	}
	
	public void OnNotify_ChapterChangePresent(bool covering)
	{
		// Falls back to the local clock when no session exists, so the chosen day can differ from
		// the server day.
		DateTime CurrentServerTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;

		int iToChapter = GetDayOfWeakToIndex(CurrentServerTime.DayOfWeek);
		// With covering true, the target chapter is today's index unless a stage is already
		// selected, in which case the selected dungeon's day wins. The presenter gets that target,
		// and the cards are rebuilt.
		if(covering)
		{
			if(NDailyDungeonManager.sm_Instance != null && NDailyDungeonManager.sm_Instance.SendData.GetStageData() != null)
			{
				iToChapter = GetDayOfWeakToIndex(NDailyDungeonManager.sm_Instance.SendData.m_selectDaily.DayOfWeek);
			}

			if(m_WorldChapterChangePresentGu)
			{
				m_WorldChapterChangePresentGu.m_ToChapter = iToChapter;
				m_WorldChapterChangePresentGu.SetChapterChangePresent(false);
			}

			UpdateSceneDailyDungeonRootGui();
		}
		else
		{
			if(m_WorldChapterChangePresentGu)
			{
				m_WorldChapterChangePresentGu.SetChapterChangePresent(true);
			}
		}
	}
	
	public void OnClick_ToLobby()
	{
		if(NDailyDungeonManager.sm_Instance)
		{
			NDailyDungeonManager.sm_Instance.ChangeToLobby();
		}
	}

	public void Init_DailyObject()
	{
		// Resets the lock state and highlight of every slot before a new slot is selected.
		UpdateDailyObject();

		// 오늘 요일에 해당하는 선출력
		DateTime CurrentServerTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		foreach(NDailyObjectGui input in m_DailyObjectList)
		{
			if(input.m_dungeondata != null
				&& input.m_dungeondata.DayOfWeek == CurrentServerTime.DayOfWeek)
			{
				input.SelectDaily();
				// Only the first slot matching today's day is selected; if none matches, nothing
				// is selected.
				break;
			}
		}
	}

	public void OnClick_SelectSlot(NDailyDungeonData data)
	{
		if(NDailyDungeonManager.sm_Instance != null)
		{
			// The current difficulty is stored together with the day, so SendData.GetStageData can
			// resolve a stage for this day and difficulty.
			NDailyDungeonManager.sm_Instance.SendData.m_selectDaily = data;
			NDailyDungeonManager.sm_Instance.SendData.m_Difficulty = m_Difficulty;
		}

		UpdateSceneDailyDungeonRootGui();
	}

	public void Build_CardInfo()
	{
		if(NDailyDungeonManager.sm_Instance != null
			&& NDailyDungeonManager.sm_Instance.SendData.m_selectDaily != null)
		{
			foreach(NDailyDungeonStageData data in NDailyDungeonManager.sm_Instance.SendData.m_selectDaily.stageData)
			{
				NStageData stageData = NDataManager.sm_Instance.FindStageData(data.stageId);
				if(stageData != null)
				{
					NUpdateCardInstInfo BossMonster = null;
					// Boss card slots are indexed by difficulty: Easy 0, Normal 1, Epic 2, Hell 3.
					// A missing slot or any other difficulty leaves BossMonster null, and
					// Build_MonsterInfo then skips the stage.
					switch(data.difficulty)
					{
					case NLevelOfDifficulty.Easy:	
						if(m_BossMonster.Length > 0)	BossMonster = m_BossMonster[0];
						break;
					case NLevelOfDifficulty.Normal:	
						if(m_BossMonster.Length > 1)	BossMonster = m_BossMonster[1];
						break;
					case NLevelOfDifficulty.Epic:	
						if(m_BossMonster.Length > 2)	BossMonster = m_BossMonster[2];
						break;
					case NLevelOfDifficulty.Hell:	
						if(m_BossMonster.Length > 3)	BossMonster = m_BossMonster[3];
						break;
					}

					Build_MonsterInfo(stageData, BossMonster);

					///보상정보 출력
					if (m_Difficulty == data.difficulty)
						Build_RewardInfo(stageData, m_Difficulty);
				}
			}
		}
	}

	void Build_RewardInfo(NStageData stagedata, NLevelOfDifficulty difficult)
	{
		NRewardData characterrewarddata = stagedata.m_RewardData;
		// Returning here comes before the hiding below, so the previous reward display stays
		// visible.
		if (characterrewarddata == null)
			return;

		// All reward widgets are hidden first, so only the branch that matches below becomes
		// visible.
		if (m_RewardCard != null)
			m_RewardCard.gameObject.SetActive(false);
		foreach (UISprite item in m_spRewardGolds)
		{
			if (item != null)
				item.gameObject.SetActive(false);
		}
		if (m_lbRewardGolds != null)
			m_lbRewardGolds.gameObject.SetActive(false);
		NCardData Reward_Card = null;

		NRewardData.NRewardBase reward = characterrewarddata.m_Rewards.Find(s => { return s.Reposit == NRewardReposit.CardInven && s.m_RewardObtain == NRewardWay.Clear; });
		//카드 리워드를 우선적으로 출력한다.
		if (reward != null)
		{
			NCardData[] CardObj = reward.GetCards();
			// With an empty card list, the reward card is shown with null Card_Data.
			if (CardObj != null && 0 < CardObj.Length)
				Reward_Card = CardObj[0];

			if (m_RewardCard != null)
			{
				m_RewardCard.gameObject.SetActive(true);
				m_RewardCard.Card_Data = Reward_Card;
			}
		}
		else
		{
			reward = characterrewarddata.m_Rewards.Find(s => { return s.Reposit == NRewardReposit.GoldInven && s.m_RewardObtain == NRewardWay.Drop; });
			//카드 리워드가 없다면 보상 골드를 표시한다.
			if (reward != null)
			{
				uint iGold = 0;
				// Only the gold sprite whose position equals the difficulty's numeric value is
				// shown. For example, a value of 2 shows the third sprite and hides the rest.
				foreach(UISprite spcoin in m_spRewardGolds)
				{
					if (spcoin != null)
					{
						if (iGold == (uint)difficult)
							spcoin.gameObject.SetActive(true);
						else
							spcoin.gameObject.SetActive(false);
					}
					++iGold;
				}
				if (m_lbRewardGolds != null)
				{
					m_lbRewardGolds.gameObject.SetActive(true);
					m_lbRewardGolds.text = NUtil.GetMoneyString(reward.GetCount().ToString());
				}
			}
		}
	}

	void Build_MonsterInfo(NStageData stagedata, NUpdateCardInstInfo bossMonsterCardInfo)
	{
		// A missing boss slot leaves that card's previous data in place.
		if(stagedata == null || bossMonsterCardInfo == null)
			return;

		//보상 카드는 몬스터 카드 없이 나올 수 있으며, 제일 마지막 그룹에 출력되지 않을 수 있고, 그런 그룹에는 보스 몬스터가 출력되지 않음
		if (stagedata.m_SpawnWaveTroopList.Count > 0)
		{
			int iLastIndex = stagedata.m_SpawnWaveTroopList.Count - 1;
			if (iLastIndex < 0)
				return;
			foreach(NSpawnTroopData spawnTroopdata in stagedata.m_SpawnWaveTroopList)
			{
				foreach (int iTroopID in spawnTroopdata.m_TroopList)
				{
					if (iTroopID == 0)
						continue;
					NTroopData troopdata = null;
					if (NDataManager.sm_Instance != null)
					troopdata = NDataManager.sm_Instance.FindTroopData(iTroopID);
					if (troopdata == null)
						continue;

					// The first card whose matching class list entry is positive is treated as the
					// boss. Scanning goes by wave, then troop, then card order, and ends at the
					// first hit. If no card qualifies, the boss view is not changed.
					for (int iCard = 0; iCard < troopdata.m_CardList.Length; ++iCard)
					{
						int iCardID = troopdata.m_CardList[iCard];
						// Card and troop ids of 0 mark empty positions and are skipped.
						if (iCardID == 0)
							continue;

						NCardData card = NDataManager.sm_Instance.FindCardData(iCardID);
						if (card == null)
							continue;

						if (troopdata.m_ClassList != null && iCard < troopdata.m_ClassList.Length
							&& troopdata.m_ClassList[iCard] > 0)
						{
							bossMonsterCardInfo.Card_Data = card;
							return;
						}
					}
				}
			}
		}
	}

	public void OnClick_SelectDifficulty(int value)
	{
		int index = Mathf.Clamp(value, 0, value);
		// Acts only while the toggle at this index is on, so a toggle that is switching off
		// changes nothing.
		if (index < m_TogglesDifficultySelect.Length && m_TogglesDifficultySelect[index] != null
			&& m_TogglesDifficultySelect[index].value)
		{
			m_Difficulty = (NLevelOfDifficulty)value;
			if (NDailyDungeonManager.sm_Instance != null)
			{
				NDailyDungeonManager.sm_Instance.SendData.m_Difficulty = m_Difficulty;
				if (NDailyDungeonManager.sm_Instance.SendData.m_selectDaily != null)
				{
					// Only the reward panel is rebuilt here; boss cards are not changed by a
					// difficulty switch.
					foreach (NDailyDungeonStageData data in NDailyDungeonManager.sm_Instance.SendData.m_selectDaily.stageData)
					{
						NStageData stageData = NDataManager.sm_Instance.FindStageData(data.stageId);
						if (m_Difficulty == data.difficulty)
						{
							Build_RewardInfo(stageData, data.difficulty);
							break;
						}
					}
				}
			}
		}
	}

	public void UpdateDifficulty(NDailyDungeonData dailyDungeonData, NLevelOfDifficulty difficulty)
	{
		if (dailyDungeonData == null)
			return;
		
		// Resetting every slot first makes the matching slot below the only one unlocked for
		// selection.
		UpdateDailyObject();
		foreach (NDailyObjectGui input in m_DailyObjectList)
		{
			if(input.m_dungeondata != null
				&& input.m_dungeondata.DayOfWeek == dailyDungeonData.DayOfWeek)
			{
				input.UnLockDailySelect();
				break;
			}
		}

		m_Difficulty = difficulty;

		if (m_TogglesDifficultySelect != null)
		{
			// Same negative-to-zero clamp and bounds check as in Start; setting the toggle can
			// fire OnClick_SelectDifficulty if it is wired to the toggle.
			int index = Mathf.Clamp((int)m_Difficulty, 0, (int)m_Difficulty);
			if (index < m_TogglesDifficultySelect.Length && m_TogglesDifficultySelect[index] != null)
				m_TogglesDifficultySelect[index].value = true;
		}
	}
	
	public void Build_RewardInfo()
	{
		if (NDailyDungeonManager.sm_Instance.SendData.m_selectDaily != null)
		{
			foreach (NDailyDungeonStageData data in NDailyDungeonManager.sm_Instance.SendData.m_selectDaily.stageData)
			{
				NStageData stageData = NDataManager.sm_Instance.FindStageData(data.stageId);
				if (m_Difficulty == data.difficulty)
				{
					Build_RewardInfo(stageData, data.difficulty);
					break;
				}
			}
		}
	}

	public void OpenGameStartDlg()
	{
		if(NDailyDungeonManager.sm_Instance != null
			&& NDailyDungeonManager.sm_Instance.SendData.m_selectDaily != null)
		{
			// Blocks entry once the manager's play count reaches the daily limit, and shows a
			// localized notice instead.
			if (NConstantsCS.DailyDungeon.DAILY_MAX_START_COUNT <= NDailyDungeonManager.sm_Instance.PlayCount)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Daily_EntranceChk_Limit"));
				return;
			}

			NDailyDungeonStageData DailyDungeonStageData = NDailyDungeonManager.sm_Instance.SendData.GetStageData();
			// The stage from SendData must match the screen's difficulty; on a mismatch no dialog
			// opens and only an error is logged.
			if(DailyDungeonStageData.difficulty == m_Difficulty)
			{
				NStageData stageData = NDataManager.sm_Instance.FindStageData(DailyDungeonStageData.stageId);
				NDailyDungeonManager.sm_Instance.OpenStartDailyGameDlg(stageData);
			}
			else
			{
				Debug.LogError("DailyDungeonStageData not matching difficulty");
			}
		}
	}

	public void UpdateDailyObject()
	{
		foreach(NDailyObjectGui input in m_DailyObjectList)
		{
			// When CanFreeStart is true every slot is locked, and when it is false every slot is
			// unlocked. Each selection highlight is hidden, and callers then reselect one slot.
			if(NDailyDungeonManager.sm_Instance.CanFreeStart)
				input.LockDaily();
			else
				input.UnLockDaily();

			input.m_spSelect.SetActive(false);
		}
	}
}
