using UnityEngine;
using System.Collections.Generic;


#if !SERVER_DRIVEN_PUBLISH_DATA
#endif

public class NStartAdventureGameDlg : NGuiBase
{
	public static NStartAdventureGameDlg sm_Instance = null;

	public UILabel m_StageName = null;

	public UIToggle[] m_TogglesDeckSelect;
	public GameObject[] m_CampDecks;

	[HideInInspector]
	protected int m_CurrentStageIndex = 0;

	public UILabel m_Crystal_Label;		// 2014.8.1, 보드게임 재화수급

	public UILabel m_CrystalCharge;
	public UISlider m_CrystalChargeSlider;

	public NStageMonsterFrame m_StageMonsterFrame = null;
	public NStageRewadFrame m_StageRewardFrame = null;

	protected NUpdateCardInstInfo[] m_CardInfos = null;

	public UILabel m_lbCampName;

	public UILabel m_lbMyDeckTroopPower;
	public UILabel m_lbDeckTotalPower_Adv;
	public UILabel m_lbDeckTotalPower_Epic;
	protected int m_EnemyTotalPower;

	public GameObject m_objEpicMode;
	public GameObject m_objNoEpicMode;

	public GameObject m_FrameObj = null;

	public UISprite m_spPowerArrow = null;

	public UILabel m_StaminaCnt = null;
	public UILabel m_EpicStaminaCnt = null;

	public UIToggle m_TgShowStory = null;

	public GameObject m_AdventureMode = null;
	public GameObject m_EpicMode = null;

#region NGUI_CAMP_LIST
	protected List<NUpdateCardInstInfo>[] m_CampCardList = null;
#endregion

	public bool m_WaitForServer = false;

	public GameObject m_btnBeforeStage;
	public GameObject m_btnAfterStage;

	public bool WaitForServer
	{
		get { return m_WaitForServer; }
		set { m_WaitForServer = value; }
	}

	// Use this for initialization
	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		InitCampList();

		UpdateGui();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	protected NTroopsNo m_SelectTroop = NTroopsNo.TroopsNo_1;
	protected NFormationType m_SelectTroopCamp = NFormationType.FormationType_32;
	void Init_Troop()
	{
		int troopIdxs = Mathf.Clamp( ((int)m_SelectTroop-1), 0, (int)m_SelectTroop );
		if( troopIdxs < m_TogglesDeckSelect.Length &&
			m_TogglesDeckSelect[troopIdxs] != null )
		{
			m_TogglesDeckSelect[troopIdxs].value = true;
		}
	}

	public void OnChange_Troop(int TroopNo)
	{
		if( m_WaitForServer )
			return;

		// TroopNo == 0일 경우 체크안함
		int troopIdxs = Mathf.Clamp( (TroopNo-1), 0, TroopNo );
		if( troopIdxs >= m_TogglesDeckSelect.Length ||
			m_TogglesDeckSelect[troopIdxs] == null ||
			m_TogglesDeckSelect[troopIdxs].value == false )
			return;

		NTroopsNo selectTroop = (NTroopsNo)TroopNo;
		if( selectTroop == NTroopsNo.TroopsNo_None )
		{
			selectTroop = NTroopsNo.TroopsNo_1;
		}
		else if(selectTroop > NTroopsNo.TroopsNo_3)
		{
			Debug.Log("OnChange_Troop::troopIdxs("+TroopNo+") over limit.");
			return;
		}

		m_SelectTroop = selectTroop;
		bool requestInfo = false;
		if( NCardTroopInven.sm_Instance != null )
		{
			m_SelectTroopCamp = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
			NCardTroopInven.sm_Instance.SelectedTroopsNo = selectTroop;
			requestInfo = NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Base);
		}
		
		if( requestInfo == false )
			UpdateChangeTroopNo();
		UpdateDeckPowerInfo();
	}

	public void OnClick_ChangeHero()
	{
		if( NAdventureManager.sm_Instance )
			NAdventureManager.sm_Instance.ChangeToHero();
	}

	public void OnStartAdventureGame()
	{
		NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if (stageData== null)
		{
			Debug.LogWarning("OnClick_StartAdventureGame:: no try stage data");
			return;
		}

        if (m_WaitForServer)
            return;
        m_WaitForServer = true;
		
        if (NCardTroopInven.sm_Instance != null)
		{
			NCardTroopInven.sm_Instance.SelectedTroopsNo = m_SelectTroop;
		}

		if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null)
		{
			NStageInstance.sm_Instance.TryGameData.TryStageData = stageData;	
			NStageInstance.sm_Instance.TryCrystalChapter = (int)stageData.m_Chapter;	// 2014.8.1, 보드게임 재화수급
		}

		if (NStageInstance.sm_Instance.TryGameData.TryStageData != null)
		{
			if (NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode == NGameMode.CrystalDungeon)
			{
				// crystal dungeon course
				NStageInstance.sm_Instance.SendStartCrystalDungeonGame();
			}
			else
			{
				// normal adventure course
				NStageInstance.sm_Instance.SendStartAdventureGame();
			}
		}

		// 튜토리얼 이벤트 체크
		if ((int)stageData.m_StageIndex == 4 && NUserInstance.sm_Instance != null)
			NUserInstance.sm_Instance.Account1stDone(NAccount1st.Adventure);
	}

	public void OnClick_StartAdventureGame()
	{
		// chcek deck info
		if (NCardTroopInven.sm_Instance == null)
			return;

		// check stage data
		if (NStageInstance.sm_Instance == null)
			return;

		OnStartAdventureGame();
    }

	public void OnClick_AfterStage()
	{
		NStageData afterData = null;
		if (NStageInstance.sm_Instance == null)
			return;
		if (NStageInstance.sm_Instance.TryGameData.TryStageData == null)
		{
			return;
		}
		NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;

		if (NDataManager.sm_Instance == null)
			return;
		// next step check
		afterData = 
			NDataManager.sm_Instance.FindStageData(m_CurrentStageIndex +1);
		if(afterData != null)
		{
			if (afterData.m_Chapter == tryStageData.m_Chapter &&
				afterData.m_LevelOfDifficulty == tryStageData.m_LevelOfDifficulty)
			{
				NStageInstance.sm_Instance.TryGameData.TryStageData = afterData;
				UpdateGui();
			}
			else
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"), null);
			}
		}
	}

	public void OnClick_BeforeStage()
	{
		NStageData beforeData = null;
		if (NStageInstance.sm_Instance == null)
			return;
		if (NStageInstance.sm_Instance.TryGameData.TryStageData == null)
		{
			return;
		}
		NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;

		if (NDataManager.sm_Instance == null)
			return;
		// next step check
		beforeData = 
			NDataManager.sm_Instance.FindStageData(m_CurrentStageIndex-1);
		if(beforeData != null)
		{
			if(beforeData.m_Chapter == tryStageData.m_Chapter &&
				beforeData.m_LevelOfDifficulty == tryStageData.m_LevelOfDifficulty)
			{
				NStageInstance.sm_Instance.TryGameData.TryStageData = beforeData;
				UpdateGui();
			}
			else
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"), null);
			}
		}
	}

    public void OnClick_Continue()
    {
        if (NUserInstance.sm_Instance != null)
        {
            int step = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
            if (step < 5)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_NoContinue"), null);
                return;
            }

            int starCount = 0;
            if (NStageInstance.sm_Instance != null)
            {
                starCount = NUserInstance.sm_Instance.GetStageClearStar((int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex);
            }
            if (starCount < NConstantsCS.AdventureDefine.MAX_CLEAR_STAR)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Adv_EndlessBattle_Name"), NUtil.Localize("Message_Adventure_Need_ThreeStar"), null);
                return;
            }

            if (NManagerBase.sm_BaseInstance != null)
                NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/adventure/NAdventureGameContinueDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }
    }

	public void UpdateChangeTroopNo()
	{
		NFormationType campType = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
		if( campType == NFormationType.FormationType_None )
			campType = NFormationType.FormationType_32;

		int CampLevel = NUserInstance.sm_Instance.GetCampTypeLevel(campType);
		if( CampLevel <= 0 ) CampLevel = 1;

		if( m_lbCampName )
			m_lbCampName.text = string.Format("{0} Lv.{1}", NConstants.GetCampName(campType), CampLevel);

		// 그룹별로 카드반영
		NCardInstance[] cards = null;
		if (NCardTroopInven.sm_Instance != null)
		{
			cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, m_SelectTroop); //require_index
		}

		int campIndex = 0;
		if (m_CampDecks != null)
		{
			campIndex = Mathf.Clamp( ( (int)m_SelectTroopCamp-1 ), 0, 4);
			for (int i = 0; i < m_CampDecks.Length; ++i )
			{
				if (m_CampDecks[i] == null)
					continue;

				if (campIndex != i)
				{
					m_CampDecks[i].SetActive(false);
				}
				else
				{
					m_CampDecks[i].SetActive(true);

					m_CardInfos = m_CampDecks[i].GetComponentsInChildren<NUpdateCardInstInfo>();
				}
			}
		}

		// NGUI list에서 구해오도록 수정
		if (m_CampCardList != null && campIndex < m_CampCardList.Length)
		{
			m_CardInfos = m_CampCardList[campIndex].ToArray();
		}

		if (m_CardInfos != null)
		{
			for (int i = 0; i < m_CardInfos.Length; ++i)
			{
				if (m_CardInfos[i] == null)
					continue;

				m_CardInfos[i].Card_Inst = null;
				m_CardInfos[i].InitCardInfo();
				m_CardInfos[i].gameObject.SetActive(false);
			}
			if (cards != null)
			{
				for (int j = 0; j < cards.Length; ++j)
				{
					if (cards[j] == null)
						continue;
					int idxPos = cards[j].GetDeckSlotPos(TroopType.Troop_Base, m_SelectTroop)-1;// require_index
					if( idxPos < 0 )
						continue;
						
					if (idxPos < m_CardInfos.Length && m_CardInfos[idxPos] != null)
					{
						m_CardInfos[idxPos].gameObject.SetActive(true);
						m_CardInfos[idxPos].Card_Inst = cards[j];
					}
				}
			}
		}

		UpdateDeckPowerInfo();
	}

	public void  InitCampList()
	{
		if (m_CampDecks != null)
		{
			NUpdateCardInstInfo[] cards = null;
			m_CampCardList = new List<NUpdateCardInstInfo>[m_CampDecks.Length];
			for( int i=0; i<m_CampDecks.Length; ++i )
			{
				m_CampDecks[i].SetActive(true);
				cards = m_CampDecks[i].GetComponentsInChildren<NUpdateCardInstInfo>();
				if (cards != null)
				{
					m_CampCardList[i] = new List<NUpdateCardInstInfo>();
					for(int k=0; k<cards.Length; ++k)
					{
						m_CampCardList[i].Add(cards[k]);
					}
				}
				m_CampDecks[i].SetActive(false);
			}
		}
	}

	public void OnClick_ChangeHeroDetail()
	{
		if( NSession.sm_Session != null &&
			NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Game )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_InGame_Cant_To_Hero"), null);
			return;
		}

		if (NPopupManager.sm_Instance != null && NStageInstance.sm_Instance != null &&
			NStageInstance.sm_Instance.TryGameData != null &&
			NStageInstance.sm_Instance.TryGameData.TryStageData != null)
		{
			NPopupManager.sm_Instance.Add_Adventure("bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab", NStageInstance.sm_Instance.TryGameData.TryStageData, 0.2f);
		}

		if (NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Hero);
		}
	}

	public int GetMyDeckPower()
	{
		int myPower = 0;
		if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
		{
			NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
			NCardInstance[] myCards =
				NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, troopsNo);
			
			if (myCards != null)
			{
				myPower = NCardManager.GetTotalDeckBattleAbility(myCards, null, true, NTeamFlag.User);
			}
		}
		return myPower;
	}

	public int GetEnemyDeckPower()
	{
		int enemyPower = 0;
		NStageData stageData = null;
		if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null)
		{
			stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		}
		if( stageData != null )
		{			
			foreach( NSpawnTroopData spawnTroop in stageData.m_SpawnWaveTroopList )
			{
				if( spawnTroop == null )
					continue;

				List<int> spawnTroopList = spawnTroop.m_TroopList;
				if (spawnTroopList != null)
				{
					int tempPower = 0;
					int troopCount = 0;
					for (int i = 0; i < spawnTroopList.Count; i++)
					{
						NTroopData tempTroopData = NDataManager.sm_Instance.FindTroopData(spawnTroopList[i]);

						if (tempTroopData != null)
						{
							List<NCardInstance> enemyDeckSetting = new List<NCardInstance>();

							foreach (int cardId in tempTroopData.m_CardList)
							{
								NCardData cardData = NDataManager.sm_Instance.FindCardData(cardId);
								if (cardData == null)
									continue;

								NCardInstance cardInst = new NCardInstance(cardData);
								cardInst.Level = (int)stageData.m_StageLevel;
								NCardManager.EquipPlayer(tempTroopData, cardInst);
								enemyDeckSetting.Add(cardInst);
							}

							tempPower += NCardManager.GetTotalDeckBattleAbility(enemyDeckSetting.ToArray(), null, true, NTeamFlag.Enemy);			
							troopCount++;
						}	// if (tempTroopData != null)
					}

					// 설문조사 1.08
					if (spawnTroop.m_WavePurpose == NWavePurpose.SurvivalWave && 
						spawnTroop.m_PurposeValue > 1)
					{
						tempPower += (tempPower*(spawnTroop.m_PurposeValue - 1));
					}
					
					// add
					if (troopCount > 0)
						tempPower = tempPower / troopCount;

					enemyPower += tempPower;
				}	// if (spawnTroopList != null)
			}	// foreach( NSpawnTroopData spawnTroop in stageData.m_SpawnWaveTroopList )	{}

			// 설문조사 1.08
			if (stageData.m_SpawnWaveTroopList.Count > 0)
				enemyPower = enemyPower / stageData.m_SpawnWaveTroopList.Count;

			// add
			if (stageData.m_SpawnWaveTroopList.Count > 0)
				// 몬스터마다 보정
				enemyPower = (int)(enemyPower * (1+(stageData.m_SpawnWaveTroopList.Count*0.02f)));
		}	// if( stageData != null )	{}

		return enemyPower;
	}

	// 2014.08.04. Updage Power 수정
	public void UpdateDeckPowerInfo()
	{
		// my deck - total ability
		int myPower = GetMyDeckPower();
		m_EnemyTotalPower = GetEnemyDeckPower();

		// power info
		int compareResult = NUtil.ComparePowerIndex(myPower, m_EnemyTotalPower);
		Color compareColor = NUtil.PowerColor(compareResult);
		if (m_lbMyDeckTroopPower != null)
		{
			m_lbMyDeckTroopPower.text = NUtil.GetMoneyString(myPower.ToString());
			m_lbMyDeckTroopPower.color = compareColor;
		}

		if (m_spPowerArrow != null)
		{
			m_spPowerArrow.gameObject.SetActive(false);
		}

		NLevelOfDifficulty difficulty = NLevelOfDifficulty.Easy;
		if (NUserInstance.sm_Instance != null)
		{
			difficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
		}

		bool epic = false;
		if (difficulty == NLevelOfDifficulty.Epic)
		{
			epic = true;
		}

		string combatState = NUtil.Localize(string.Format("Combat_LevelOfDifficulty_{0}", compareResult));
		if (epic==false)
		{
			if (m_lbDeckTotalPower_Adv)
			{
				m_lbDeckTotalPower_Adv.color = compareColor;
				m_lbDeckTotalPower_Adv.text = combatState;
			}
		}
		else
		{
			if (m_lbDeckTotalPower_Epic)
			{
				m_lbDeckTotalPower_Epic.color = compareColor;
				m_lbDeckTotalPower_Epic.text = combatState;
			}
		}

		if( m_DebugCombat != null )
		{
			m_DebugCombat.gameObject.SetActive(NUserInstance.IsCommander);
			m_DebugCombat.text = m_EnemyTotalPower.ToString();
		}
	}

	public UILabel m_DebugCombat;

	public void UpdateGui()
	{
		NLevelOfDifficulty difficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
		bool epic = false;
		if (difficulty == NLevelOfDifficulty.Epic)
		{
			epic = true;
		}

		// 난이도 별로 활성화 객체 분류
		if (m_objEpicMode)
			m_objEpicMode.SetActive(epic);

		if (m_objNoEpicMode)
			m_objNoEpicMode.SetActive(!epic);

		NStageData stageData = null;
		if (NStageInstance.sm_Instance)
		{
			stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
			if (stageData != null)
				m_CurrentStageIndex = (int)stageData.m_StageIndex;
		}

		bool IsClearStage = false;
		if (stageData != null)
		{
			#region CRYSTAL_LABEL
			// ask crystal info
			int createCompletePercent = 0;
			if (NCrystalInven.sm_Instance != null)
			{
				createCompletePercent = NCrystalInven.sm_Instance.GetCrystalChargePoint((int)stageData.m_Chapter);
				if (m_CrystalCharge != null)
				{
					m_CrystalCharge.text = string.Format("{0}%", createCompletePercent);
				}
				if (m_CrystalChargeSlider != null && epic)
				{
					float value = 0f;
					value = createCompletePercent / 100.0f;
					m_CrystalChargeSlider.value = value;
				}
			}
			#endregion

			// wave info
			string stageWaveName = string.Empty;

			if (stageData != null)
			{
				if (stageData.CheckEpic())
				{
					stageWaveName = string.Format("{0} [{1}]", stageData.GetChapterName(), 
					                               stageData.GetLevelOfDifficultyName(true));					
				}
				else
				{
					stageWaveName = string.Format("{0} [{1}]{2}-{3}", stageData.GetChapterName(), 
					                               stageData.GetLevelOfDifficultyName(false), stageData.m_Chapter, stageData.m_Slot);
				}

				if (m_AdventureMode != null)
					m_AdventureMode.SetActive(!stageData.CheckEpic());
				if (m_EpicMode != null)
					m_EpicMode.SetActive(stageData.CheckEpic());
			}

			#region STAGE_SET
			if (m_StageName != null )
				m_StageName.text = stageWaveName;

			if (m_StageMonsterFrame != null)
			{
				// Set StageData
				m_StageMonsterFrame.m_StageData = stageData;
				m_StageMonsterFrame.StartUpdateGui();
			}
			if (m_StageRewardFrame != null)
			{
				m_StageRewardFrame.m_StageData = stageData;
				m_StageRewardFrame.StartUpdateGui();
			}

			#endregion

			#region STAMINA

			if (m_StaminaCnt != null)
			{
				m_StaminaCnt.text = string.Format("X {0}", stageData.m_NeedCrystal);
			}

			if (m_EpicStaminaCnt != null)
			{
				m_EpicStaminaCnt.text = string.Format("X {0}", stageData.m_NeedCrystal);
			}

			#endregion

			#region STORY
			if (stageData != null && m_TgShowStory != null)
			{
				bool cutScene = false;
				foreach (NSpawnTroopData spawnTroop in stageData.m_SpawnWaveTroopList)
				{
					if (spawnTroop.m_WaveCutSceneDataId>0)
					{
						cutScene = true;
						break;
					}
				}
				m_TgShowStory.gameObject.SetActive(cutScene);
				m_TgShowStory.value = !NUserInstance.sm_Instance.IsClearStage((int)stageData.m_StageIndex);
			}
			#endregion

			#region DISPLAY_INFO
			UpdateDeckPowerInfo();
			#endregion

			#region PAGE NAVIGATION
			// data
			NStageData afterData = null;
			NStageData beforeData = null;
			bool isBeforeStage = false;
			// 에픽난이도의 경우는 처리 제외
			if (stageData.CheckEpic() == false && NDataManager.sm_Instance)
			{
				afterData = NDataManager.sm_Instance.FindStageData((int)stageData.m_StageIndex + 1);
				if (afterData != null && afterData.m_Chapter == stageData.m_Chapter && 
					afterData.m_LevelOfDifficulty == stageData.m_LevelOfDifficulty)
				{
					if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.IsClearStage(stageData) == true)
					{
						IsClearStage = true;
					}
				}

				beforeData = NDataManager.sm_Instance.FindStageData((int)stageData.m_StageIndex - 1);
				if (beforeData != null && beforeData.m_Chapter == stageData.m_Chapter && 
				    beforeData.m_LevelOfDifficulty == stageData.m_LevelOfDifficulty)
				{
					isBeforeStage = true;
				}
			}

			// button set
			if (m_btnAfterStage)
				m_btnAfterStage.SetActive(IsClearStage);
			if (m_btnBeforeStage)
				m_btnBeforeStage.SetActive(isBeforeStage);

			#endregion
		}

		if (NCardTroopInven.sm_Instance != null)
		{
			m_SelectTroop = NCardTroopInven.sm_Instance.SelectedTroopsNo;
			m_SelectTroopCamp = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
		}
		
		Init_Troop();
	}
	
	public NTroopsNo GetSelectTroopNum()
	{
		return m_SelectTroop;
	}
	
	public void OnToggle_ShowStory(UIToggle tgShowStory)
	{
		if (NStageInstance.sm_Instance != null && tgShowStory != null)
		{
			NStageInstance.sm_Instance.TryGameData.m_ShowStory = tgShowStory.value;
		}
	}
}
