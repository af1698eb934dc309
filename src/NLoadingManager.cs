/*
 * Builds the list of bundles and assets to load before a game stage starts, then hands control
 * back to the scene flow once the download is done. RegistLoad collects bundle tags into the
 * inherited m_LoadBundleTag and m_DownLoadBundleTag lists and queues assets through the inherited
 * AddPreload and AddPooling. Its sources are the stage's drop cards, the player's deck, the stage
 * tag, mode-specific panels, either wave troops or the opponent's deck, and tutorial paths; it
 * then calls StartDownloadAndLoad. RegistCardSkill, AddSkillPath and AddSkillBuffModel call one
 * another, so a buff that spawns a card also queues that card's model and skills.
 * OnNotify_OnDownLoadBundle switches the session to the game stage and starts the asset pre-load.
 */
using UnityEngine;
using GameLoad;
using System.IO;
using System.Collections.Generic;

public class NLoadingManager : NLoadingBase {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before this manager wakes and after it
	/// is destroyed.
	/// </summary>
	public static NLoadingManager sm_Instance =	null;

	public	 NLoadingManager()
	{}

	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start()
	{
        base.Start();

        // The session is a Unity object, so this implicit bool test is false both for null and for
        // a destroyed session.
        if (NSession.sm_Session)
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_GameLoading;
	}

	protected override void OnDestroy()
	{
		sm_Instance	= null;
		
		base.OnDestroy();
	}

	// 미리 로드할 에셋번들이나 오브젝트 항목 //
	protected override void RegistLoad()
	{
		// The base registrations run first; the tag lists, AddPreload, AddPooling and
		// StartDownloadAndLoad are all inherited from NLoadingBase.
		base.RegistLoad();

		// stage 태그용 스테이지 데이터
		NStageData	stageData = null;
		// Each drop card with a positive index and known card data adds its model-name tag and
		// preloads its model with Mortality_LoadStep. Indices of 0 or below and unknown cards are
		// skipped. Drop cards pass false to GetModelName and GetModelPath, while the deck, wave
		// and opponent code passes true.
		if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null)
		{
			stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
			if (NStageInstance.sm_Instance.TryGameData.m_DropInfo.m_DropCardList != null && NStageInstance.sm_Instance.TryGameData.m_DropInfo.m_DropCardList.Length > 0)
			{
				for(int i=0; i<NStageInstance.sm_Instance.TryGameData.m_DropInfo.m_DropCardList.Length; ++i)
				{
					int dropCardIndex = NStageInstance.sm_Instance.TryGameData.m_DropInfo.m_DropCardList[i];
					if(dropCardIndex <= 0)
						continue;
					
					NCardData cardData = null;
					if(NDataManager.sm_Instance != null)
					    cardData = NDataManager.sm_Instance.FindCardData(dropCardIndex);

					if(cardData == null)
						continue;
					
					string modelName = cardData.GetModelName(false);
					// The Contains check keeps each tag once in the list, however many cards share
					// a model.
					if(!string.IsNullOrEmpty(modelName) && !m_LoadBundleTag.Contains(modelName))
						m_LoadBundleTag.Add(modelName);
					
					string model_path = cardData.GetModelPath(false);
					
					if(!string.IsNullOrEmpty(model_path))
						AddPreload(model_path, true, true, CachingType.Mortality_LoadStep, LoadingType.Block);
				}
			}

		}

		// 모드 전용 타입
		MyDeckRegist(stageData);

		// MyDeckRegist runs before this check, so the deck is registered even without stage data.
		// With null stage data the method returns here and skips the stage tags, mode panels,
		// tutorial paths and the StartDownloadAndLoad call at the end.
		if (stageData == null)
			return;

		
		// The stage tag, chosen with the random stage index, goes into both the download and the
		// load lists; model and mode tags go only into the load list.
		string stagetag = stageData.GetLoadType(NStageInstance.sm_Instance.TryGameData.m_RandStageIdx);
		if(!m_DownLoadBundleTag.Contains(stagetag))
			m_DownLoadBundleTag.Add(stagetag);					
		if(!m_LoadBundleTag.Contains(stagetag))
			m_LoadBundleTag.Add(stagetag);
		
		
		// The literal "Tutorial" tag is added only while the user is in a forced tutorial.
		bool isEnforce = false;
		if(NUserInstance.sm_Instance != null)
			isEnforce = NUserInstance.sm_Instance.IsForceTutorial();
		
		if(isEnforce && !m_LoadBundleTag.Contains("Tutorial"))
			m_LoadBundleTag.Add("Tutorial");
		
			
		if (stageData != null)
		{
			// The earlier per-wave troop picks are cleared first, because WaveRegist records a
			// fresh pick for each wave through SetRandTroop.
			NSession.sm_Session.ClearRandTroop();

			// The boss panel is preloaded only when the stage has a wave list and a wave uses the
			// boss mob class.
			if (stageData.m_SpawnWaveTroopList != null &&
				stageData.ExistPlayerClass(NConstantsCS.Troops.Mob_Class_Boss))
			{
				AddPreload("bundle/gui/ingame/NPanelBossAppearGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
			}

			// Challenge, PvPFriend, RoadTrial and Invade register the opponent's deck instead of
			// waves; every other listed mode, and the default, call WaveRegist. The cases differ
			// mainly in which clear and reward panels they preload.
			switch (stageData.m_GameMode)
			{
			case NGameMode.Event:
				{
					AddPreload("bundle/gui/ingame/NPanelBattleGameClearGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					// SimpleReward picks which of the two reward panels is preloaded; only one of
					// them is queued.
					if(NConfigManager.SimpleReward)
					    AddPreload("bundle/gui/ingame/NPanelSimpleRewardDirectGui.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					else
					    AddPreload("bundle/gui/ingame/NPanelRewardDirectGui.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
				    AddPreload("bundle/shape/effect/sceneEff/fx_levelUp.prefab", true, true, CachingType.Mortality_LoadStep, LoadingType.Block);
				    LoadRewardViewDirect();

				    WaveRegist(stageData);
				}
				break;
				
			case NGameMode.Adventure:
				{
						// The chapter number forms the tag, so chapter 3 adds "Adv_Chapter_3".
						string advTag = string.Format("Adv_Chapter_{0}", stageData.m_Chapter);
						if(!m_LoadBundleTag.Contains(advTag))
							m_LoadBundleTag.Add(advTag);

						// This dialog is the only preload in this method with Immortality caching;
						// the rest use Mortality_LoadStep.
						AddPreload("bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab", false, true, CachingType.Immortality, LoadingType.Block);
						AddPreload("bundle/gui/ingame/NPanelRewardGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					    AddPreload("bundle/gui/ingame/NPanelGameClearGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					    if(NConfigManager.SimpleReward)
					        AddPreload("bundle/gui/ingame/NPanelSimpleRewardDirectGui.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
						else
						    AddPreload("bundle/gui/ingame/NPanelRewardDirectGui.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
				    	AddPreload("bundle/shape/effect/sceneEff/fx_levelUp.prefab", true, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					    LoadRewardViewDirect();

					    WaveRegist(stageData);
				}
				break;
				
			case NGameMode.Infinity:
				{
					AddPreload("bundle/gui/ingame/NPanelBattleGameClearGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					if(NConfigManager.SimpleReward)
					    AddPreload("bundle/gui/ingame/NPanelSimpleRewardDirectGui.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					else
					    AddPreload("bundle/gui/ingame/NPanelRewardDirectGui.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
				    LoadRewardViewDirect();

				    WaveRegist(stageData);
				}
				break;
				
			case NGameMode.Challenge:
			case NGameMode.PvPFriend:
				{
					AddPreload("bundle/gui/ingame/NPanelBattleGameClearGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					
					AddPreload("bundle/gui/challenge/NPanelChallengeIntroGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					AddPreload("bundle/gui/challenge/NPanelChallengeClearGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					AddPreload("bundle/gui/challenge/NPanelChallengeRewardGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);

					ChallengeRegist();
				}
				break;
			case NGameMode.Raid:
				{					
					AddPreload("bundle/gui/raid/NPanelRaidRewardGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);

                    WaveRegist(stageData);
                }
                break;
			case NGameMode.DailyDungeon:
				{
					AddPreload("bundle/gui/ingame/NPanelBattleGameClearGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					LoadRewardViewDirect();

                    WaveRegist(stageData);
                }
                break;
            case NGameMode.DeathTemple:
				{
					AddPreload("bundle/gui/survival/NPanelSurvivalIntervalGuiPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);

					WaveRegist(stageData);
				}
				break;
			case NGameMode.RoadTrial:
				{
					AddPreload("bundle/gui/roadTrial/NPanelRoadTrialRewardGui.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					
					RoadTrialRegist();
				}
				break;
			case NGameMode.Invade:
				{
					AddPreload("bundle/gui/invade/NPanelInvadeRewardGui.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
					
					InvadeRegist();
				}
				break;
			default:
				WaveRegist(stageData);
				break;
			}
			
		}
		
		// 튜토리얼용
		if (NUserInstance.sm_Instance != null)
		{
			// Tutorial paths are queued whenever a user instance exists, whatever the game mode; a
			// null list adds nothing.
			string[] tutoPathList = NUserInstance.sm_Instance.GetTutorialPathList();
			if (tutoPathList != null)
			{
				foreach (string tutoPath in tutoPathList)
				{
					AddPreload(tutoPath, true, true, CachingType.Mortality_LoadStep, LoadingType.Block);
				}
			}
		}

        // Runs only after every tag and preload above has been registered.
        StartDownloadAndLoad();
	}

	public override void	OnNotify_OnDownLoadBundle()
	{
		//	다운 OK는 doneDown으로 안하고 down으로 로딩창 종료
		NSession.sm_Session.ToSceneStage		= NSceneStage.SceneStage_Game;
		NSession.sm_Session.ToSubSceneStage	= NSceneStage.SceneStage_Game;
		
		// The coroutine is hosted on AssetLoader, so its lifetime follows that behaviour and not
		// this manager; Unity stops a coroutine when its host object is destroyed or deactivated.
		AssetLoader.sm_Instance.StartCoroutine( AssetLoader.sm_Instance.OnPre_Load( NSession.sm_Session.ToSceneStage, string.Empty ));
	}


	
    /// <summary>
    /// Queues one reward effect for each kind of drop present: the gold chest when the gold flag is
    /// set, and the card and item effects when their lists are non-empty. Nothing is queued when
    /// there is no stage instance or try data.
    /// </summary>
    private void LoadRewardViewDirect()
    {
        if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null)
        {
            if (NStageInstance.sm_Instance.TryGameData.m_DropInfo.m_DropGold)
            {
                AddPreload("bundle/shape/effect/sceneEff/fx_reward_gold_chestBox.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
            }
            if (NStageInstance.sm_Instance.TryGameData.m_DropInfo.m_DropCardList != null &&
               NStageInstance.sm_Instance.TryGameData.m_DropInfo.m_DropCardList.Length > 0)
            {
                AddPreload("bundle/shape/effect/sceneEff/NCardEffectPreFab.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
            }
            if (NStageInstance.sm_Instance.TryGameData.m_DropInfo.m_DropItemList != null &&
               NStageInstance.sm_Instance.TryGameData.m_DropInfo.m_DropItemList.Length > 0)
            {
                AddPreload("bundle/shape/effect/sceneEff/fx_reward_item_chestBox.prefab", false, true, CachingType.Mortality_LoadStep, LoadingType.Block);

            }
        }
    }
    /// <summary>
    /// With no stage data the troop type stays Troop_Base. For Troop_Base the deck is the currently
    /// selected troop number; any other type reads the single deck for that type.
    /// </summary>
    protected virtual void MyDeckRegist(NStageData stageData)
    {
        TroopType troopType = TroopType.Troop_Base;
		if(stageData != null)
        	troopType = stageData.GetDeckTroopType();

        NCardInstance[] my_cards = null;

        // my_cards stays null when the session or troop inventory is missing; the override entries
        // below are still processed.
        if (NSession.sm_Session != null && NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
        {
            if (troopType == TroopType.Troop_Base)
            {
                my_cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(troopType, NCardTroopInven.sm_Instance.SelectedTroopsNo);
            }
            else
            {
                my_cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(troopType);
            }
        }


        if (my_cards != null)
        { 
		    foreach (NCardInstance lp in my_cards)
		    {
			    if (lp == null)
				    continue;
			    
			    if (lp.CardData == null)
				    continue;

			    // Each deck card adds its model tag, queues its model and skills through
			    // RegistCardSkill and its equipment skills through RegistCardEquip, and pools its
			    // in-game model path.
			    string modelName = lp.CardData.GetModelName(true);
			    if(!string.IsNullOrEmpty(modelName) && !m_LoadBundleTag.Contains(modelName))
				    m_LoadBundleTag.Add(modelName);

                RegistCardSkill(lp.CardData);
			    RegistCardEquip(lp);

			    string ingame_path = lp.CardData.GetModelPath(true);
                AddPooling(ingame_path);
            }
        }


        //오버라이드 한 덱 정보도 더해준다.
        if (stageData != null)
        {
            // Override entries carry only a card index, so they get the model tag, skills and
            // pooling but no equipment registration.
            for (int i = 0; i < stageData.m_OverrideDeckIdxList.Count; i++)
            {
                NOverrideDeck overrideDeck = stageData.m_OverrideDeckIdxList[i];
                if (overrideDeck == null)
                {
                    continue;
                }

                NCardData overrideCardData = null;
                if (NDataManager.sm_Instance != null)
                {
                    overrideCardData = NDataManager.sm_Instance.FindCardData(overrideDeck.m_CardIndex);
                }

                if (overrideCardData == null)
                {
                    continue;
                }

                string modelName = overrideCardData.GetModelName(true);
                if (!string.IsNullOrEmpty(modelName) && !m_LoadBundleTag.Contains(modelName))
                {
                    m_LoadBundleTag.Add(modelName);
                }

                RegistCardSkill(overrideCardData);

                string ingame_path = overrideCardData.GetModelPath(true);
                AddPooling(ingame_path);
            }
        }
    }

    /// <summary>
    /// Handles each wave in turn; the loop index i is the wave number passed to SetRandTroop, and
    /// it limits pooling to the first wave.
    /// </summary>
    protected virtual void WaveRegist(NStageData stageData)
    {
        if (stageData == null)
            return;

        for (int i = 0; i < stageData.m_SpawnWaveTroopList.Count; i++)
        {
            NSpawnTroopData spawnTroopData = stageData.m_SpawnWaveTroopList[i];
            if (spawnTroopData == null)
                continue;

            if (spawnTroopData.m_TroopList == null)
                continue;

            //스테이지 올클리어시 발동되는 컷씬 미리 로드해두기.
            if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.m_WaveTrapList != null && spawnTroopData.m_TrapList != null)
            {
                foreach (int stageTrapIndex in NStageInstance.sm_Instance.TryGameData.m_WaveTrapList)
                {
                    foreach (int trapIndex in spawnTroopData.m_TrapList)
                    {
                        if (trapIndex == stageTrapIndex)
                        {
                            NTrapData trapData = NDataManager.sm_Instance.FindTrapData(trapIndex);
                            if (trapData == null)
                                continue;

                            AddPreload(trapData.m_TrapCinePath, false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
                        }
                    }

                }
            }


            if (spawnTroopData.m_WaveCutSceneData != null)
            {
                if (!string.IsNullOrEmpty(spawnTroopData.m_WaveCutSceneData.m_BaseSyncPath))
                {
                    //Assets값이 포함되어 있지 않으면 뒤에 붙여주자.
                    string searchPath = spawnTroopData.m_WaveCutSceneData.m_BaseSyncPath;
                    // A path with neither "Assets/" nor "assets/" anywhere in it gets "assets/" in
                    // front, so "cine/a.prefab" is looked up as "assets/cine/a.prefab".
                    if (searchPath.IndexOf("Assets/") < 0 && searchPath.IndexOf("assets/") < 0)
                        searchPath = string.Format("assets/{0}", searchPath);

                    // The bundle tag is the file name without directory or extension, so a
                    // FindBundle result of "x/cine_a.unity3d" adds "cine_a".
                    string cineBaseFileName = AssetLoader.sm_Instance.FindBundle(searchPath);
                    if (!string.IsNullOrEmpty(cineBaseFileName))
                    {
                        string bundleName = Path.GetFileNameWithoutExtension(cineBaseFileName);
                        if (!string.IsNullOrEmpty(bundleName) && !m_LoadBundleTag.Contains(bundleName))
                            m_LoadBundleTag.Add(bundleName);
                    }
                    
                }

                foreach (NCutSceneData.NCutStep cutStepData in spawnTroopData.m_WaveCutSceneData.m_CutStepList)
                {
                    if (cutStepData == null)
                        continue;

                    // Gui paths are string-table ids resolved through FindStringDataMap; an id of
                    // 0 or below means no gui for this step.
                    if (cutStepData.m_CutGuiPath > 0)
                    {
                        string cutGuiPath = NDataManager.sm_Instance.FindStringDataMap(cutStepData.m_CutGuiPath);
                        AddPreload(cutGuiPath, false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
                    }

                    
                    
                    // Voice clips are registered only when the try data says the story is shown.
                    if(NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData.m_ShowStory)
                    {
                        foreach (NCutSceneData.NCutText cutTextData in cutStepData.m_CutTextList)
                        {
                            if (cutTextData == null)
                                continue;

                            string voicePlayPath = string.Empty;

                            if (cutTextData.m_VoicePath > 0)
                                voicePlayPath = NDataManager.sm_Instance.FindStringDataMap(cutTextData.m_VoicePath);

                            if (!string.IsNullOrEmpty(voicePlayPath))
                            {
                                string searchPath = voicePlayPath;
                                if (searchPath.IndexOf("Assets/") < 0 && searchPath.IndexOf("assets/") < 0)
                                    searchPath = string.Format("assets/{0}", searchPath);

                                string cineBaseFileName = AssetLoader.sm_Instance.FindBundle(searchPath);
                                // FindBundle's result is not checked here;
                                // Path.GetFileNameWithoutExtension returns null for null, and the
                                // IsNullOrEmpty test below then skips the tag.
                                string bundleName = Path.GetFileNameWithoutExtension(cineBaseFileName);
                                if (!string.IsNullOrEmpty(bundleName) && !m_LoadBundleTag.Contains(bundleName))
                                    m_LoadBundleTag.Add(bundleName);

                                AddPreload(voicePlayPath, false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
                            }
                        }
                    }
                    

                    // Each sync entry with a path adds its bundle tag when FindBundle finds one,
                    // then queues the path itself.
                    foreach (NCutSceneData.NCutSync cutSyncData in cutStepData.m_CutSyncList)
                    {
                        if (cutSyncData == null)
                            continue;

                        if (!string.IsNullOrEmpty(cutSyncData.m_SyncPath))
                        {
                            string searchPath = cutSyncData.m_SyncPath;
                            if (searchPath.IndexOf("Assets/") < 0 && searchPath.IndexOf("assets/") < 0)
                                searchPath = string.Format("assets/{0}", searchPath);


                            string cineBaseFileName = AssetLoader.sm_Instance.FindBundle(searchPath);
                            if (!string.IsNullOrEmpty(cineBaseFileName))
                            {
                                string bundleName = Path.GetFileNameWithoutExtension(cineBaseFileName);
                                if (!string.IsNullOrEmpty(bundleName) && !m_LoadBundleTag.Contains(bundleName))
                                    m_LoadBundleTag.Add(bundleName);
                            }

                            AddPreload(cutSyncData.m_SyncPath, false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
                        }

                        string mecanimPath = string.Empty;

                        if (cutSyncData.m_Mecanim > 0)
                            mecanimPath = NDataManager.sm_Instance.FindStringDataMap(cutSyncData.m_MecanimPath);

                        if (!string.IsNullOrEmpty(mecanimPath))
                        {
                            string searchPath = mecanimPath;
                            if (searchPath.IndexOf("Assets/") < 0 && searchPath.IndexOf("assets/") < 0)
                                searchPath = string.Format("assets/{0}", searchPath);

                            string cineBaseFileName = AssetLoader.sm_Instance.FindBundle(searchPath);
                            string bundleName = Path.GetFileNameWithoutExtension(cineBaseFileName);
                            if (!string.IsNullOrEmpty(bundleName) && !m_LoadBundleTag.Contains(bundleName))
                                m_LoadBundleTag.Add(bundleName);

                            AddPreload(cutSyncData.m_SyncPath, false, true, CachingType.Mortality_LoadStep, LoadingType.Block);
                        }
                    }
                }
            }




            // UnityEngine.Random.Range with ints excludes the maximum, so four troops give an
            // index from 0 to 3. An empty list gives Range(0, 0) = 0, the guard fails and the
            // troop index stays 0.
            int searchIndex = Random.Range(0, spawnTroopData.m_TroopList.Count);
            int searchTroopIndex = 0;
            if (searchIndex < spawnTroopData.m_TroopList.Count)
            {
                searchTroopIndex = spawnTroopData.m_TroopList[searchIndex];
            }

            if (NSession.sm_Session != null)
            {
                // The pick is recorded even when it is 0, so the session holds an entry for every
                // wave that has a troop list.
                NSession.sm_Session.SetRandTroop(i, searchTroopIndex);
            }



            // A troop index of 0 means there is nothing to load for this wave.
            if (searchTroopIndex == 0)
            {
                continue;
            }

            NTroopData troopData = NDataManager.sm_Instance.FindTroopData(searchTroopIndex);
            if (troopData != null && troopData.m_CardList != null)
            {
                foreach (int cardIndex in troopData.m_CardList)
                {
                    NCardData cardData = NDataManager.sm_Instance.FindCardData(cardIndex);
                    if (cardData == null)
                        continue;

                    RegistCardSkill(cardData);

                    //로드되는 카드만 poolData 생성.
                    if (i == 0)
                    {
                        string ingame_path = cardData.GetModelPath(true);
                        AddPooling(ingame_path);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registers the invade target's Troop_Invade deck (skills, equipment, pooling) and then its
    /// weapons; it returns early when the inventory, target info or troop dictionary is missing.
    /// </summary>
    private void InvadeRegist()
    {
        if (NInvadeInven.sm_Instance == null || NInvadeInven.sm_Instance.InvadeTargetInfo == null || NInvadeInven.sm_Instance.InvadeTargetInfo.m_TroopDic == null)
            return;

        List<NCardInstance> invadeTroopList = NInvadeInven.sm_Instance.InvadeTargetInfo.m_TroopDic.GetDeckCardList(TroopType.Troop_Invade);
        if (invadeTroopList != null && invadeTroopList.Count > 0)
        {
            foreach (NCardInstance cardInst in invadeTroopList)
            {
                if (cardInst == null)
                    continue;

                if (cardInst.CardData == null)
                    continue;
               
                RegistCardSkill(cardInst.CardData);
                RegistCardEquip(cardInst);

                string ingame_path = cardInst.CardData.GetModelPath(true);
                AddPooling(ingame_path);
            }
        }

        List<NetInvadeWeapon> weaponList = NInvadeInven.sm_Instance.InvadeTargetInfo.WeaponList;
        if (weaponList != null && weaponList.Count > 0)
        {
            foreach (NetInvadeWeapon weapon in weaponList)
            {
                if (weapon == null)
                    continue;

                // The weapon's card index is its base index plus its evolve level clamped to the
                // range 0 to INVADE_WEAPON_MAX_EVOLVE. For example, base 5000 with evolve 2 gives
                // 5002, and evolve -1 gives 5000.
                int searchCardIndex = (int)weapon.weapon_idx + Mathf.Clamp(weapon.evolve, 0, NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_EVOLVE);

                NCardData cardData = NDataManager.sm_Instance.FindCardData(searchCardIndex);
                if (cardData != null)
                {
                    RegistCardSkill(cardData);

                    string ingame_path = cardData.GetModelPath(true);
                    AddPooling(ingame_path);
                }
            }
        }
    }

    /// <summary>
    /// Registers the road-trial opponent's Troop_Pvp deck the same way as ChallengeRegist, but from
    /// the road-trial match info; an empty deck adds nothing.
    /// </summary>
    private void RoadTrialRegist()
    {
        if (NRoadTrialInven.sm_Instance == null ||
            NRoadTrialInven.sm_Instance.RoadTrialMatchInfo == null ||
            NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_TroopDic == null)
            return;

        List<NCardInstance> trialTroopList = NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_TroopDic.GetDeckCardList(TroopType.Troop_Pvp);
        if (trialTroopList == null || trialTroopList.Count <= 0)
        {
            return;
        }

        foreach (NCardInstance cardInst in trialTroopList)
        {
            if (cardInst == null)
                continue;

            if (cardInst.CardData == null)
                continue;

            RegistCardSkill(cardInst.CardData);
            RegistCardEquip(cardInst);

            string ingame_path = cardInst.CardData.GetModelPath(true);
            AddPooling(ingame_path);
        }
    }

    /// <summary>
    /// Registers the challenge opponent's Troop_Pvp deck: each card's skills, its equipment skills
    /// and its pooled model path.
    /// </summary>
    private void ChallengeRegist()
    {
        if (NChallengeInven.sm_Instance == null ||
			NChallengeInven.sm_Instance.m_PvpEnemyInfo == null ||
			NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic == null)
            return;

        List<NCardInstance> challengeTroopList = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.GetDeckCardList(TroopType.Troop_Pvp);
        if (challengeTroopList == null || challengeTroopList.Count <= 0)
        {
            return;
        }

        foreach (NCardInstance cardInst in challengeTroopList)
        {
            if (cardInst == null)
                continue;

            if (cardInst.CardData == null)
                continue;

            RegistCardSkill(cardInst.CardData);
            RegistCardEquip(cardInst);

            string ingame_path = cardInst.CardData.GetModelPath(true);
            AddPooling(ingame_path);
        }
    }

    /// <summary>
    /// Queues the skill of each equipment entry through AddSkillPath with UseKeep caching; null
    /// entries are skipped.
    /// </summary>
    public void RegistCardEquip(NCardInstance cardInst)
    {
        if (cardInst == null || cardInst.EquipList == null)
            return;

        for (int i = 0; i < cardInst.EquipList.Count; ++i)
        {
            if (cardInst.EquipList[i] != null && cardInst.EquipList[i].ItemData.m_SkillData != null)
                AddSkillPath(cardInst.EquipList[i].ItemData.m_SkillData, CachingType.UseKeep, LoadingType.Block);
        }
    }


    /// <summary>
    /// Adds the card's model tag, preloads its model with UseKeep caching, and then queues its
    /// base, active and ultimate skills. AddSkillPath can lead back here through AddSkillBuffModel,
    /// so the recursion ends only when the skills reached name no buff of the model-spawning types.
    /// </summary>
    public void RegistCardSkill(NCardData cardData)
    {
        if (cardData == null)
            return;

        string modelName = cardData.GetModelName(true);
        if (!string.IsNullOrEmpty(modelName) && !m_LoadBundleTag.Contains(modelName))
            m_LoadBundleTag.Add(modelName);

        AddPreload(cardData.GetModelPath(true), true, true, CachingType.UseKeep, LoadingType.Block);

        if (cardData.m_BaseSkillDatas != null)
        {
            foreach (NSkillData skillData in cardData.m_BaseSkillDatas)
            {
                if (skillData == null)
                    continue;
                
                AddSkillPath(skillData, CachingType.UseKeep, LoadingType.Block);
            }
        }


        if (cardData.m_ActiveSkillDatas != null)
        {
            foreach (NSkillData skillData in cardData.m_ActiveSkillDatas)
            {
                if (skillData == null)
                    continue;
                
                AddSkillPath(skillData, CachingType.UseKeep, LoadingType.Block);
            }
        }

        if (cardData.m_UltimateSkillData != null)
        {
            AddSkillPath(cardData.m_UltimateSkillData, CachingType.UseKeep, LoadingType.Block);
        }
    }


    /// <summary>
    /// Only the MakeAgo, SaberTiger and ArmorOfGod buffs store a card index in their buff value;
    /// for these, that card's model and skills are registered too.
    /// </summary>
    private void AddSkillBuffModel(NBuffData buffData)
    {
        if (buffData == null)
            return;

        NCardData model_card = null;

        switch (buffData.GetBuffType())
        {
            case NBuffType.MakeAgo:
            case NBuffType.SaberTiger:
            case NBuffType.ArmorOfGod:
                // The value is rounded to the nearest int, so 1203.6 gives 1204; a result of 0 or
                // below means there is no card to look up.
                int card_index = Mathf.RoundToInt((float)buffData.m_BuffValue);
                if (card_index > 0)
                {
                    model_card = NDataManager.sm_Instance.FindCardData(card_index);
                }
                break;
        }

        if (model_card != null)
        {
            RegistCardSkill(model_card);
        }
    }

    /// <summary>
    /// Target and self buffs each queue their begin and end paths through the int overload of
    /// AddPreload, followed by any card model the buff spawns. Projectile, explosion and flash
    /// prefabs are then queued as paths. Every entry uses the caching and loading types passed in.
    /// </summary>
    private void AddSkillPath(NSkillData skillData, CachingType destroy_type, LoadingType loading_type)
    {
        if (skillData == null)
            return;

        if (skillData.m_TarBuffData != null && skillData.m_TarBuffData.m_BuffTypeData != null)
        {
            AddPreload((int)skillData.m_TarBuffData.m_BuffTypeData.m_BeginBuffPath, true, true, destroy_type, loading_type);
            AddPreload((int)skillData.m_TarBuffData.m_BuffTypeData.m_EndBuffPath, true, true, destroy_type, loading_type);
            AddSkillBuffModel(skillData.m_TarBuffData);
        }

        if (skillData.m_SelfBuffData != null && skillData.m_SelfBuffData.m_BuffTypeData != null)
        {
            AddPreload((int)skillData.m_SelfBuffData.m_BuffTypeData.m_BeginBuffPath, true, true, destroy_type, loading_type);
            AddPreload((int)skillData.m_SelfBuffData.m_BuffTypeData.m_EndBuffPath, true, true, destroy_type, loading_type);
            AddSkillBuffModel(skillData.m_SelfBuffData);
        }

        if (skillData.m_ProjectileData != null)
        {
            AddPreload(skillData.m_ProjectileData.m_ProjectilePrefab, true, true, destroy_type, loading_type);
        }

        if (skillData.m_ExplosionData != null)
        {
            AddPreload(skillData.m_ExplosionData.m_ExplosionPrefab, true, true, destroy_type, loading_type);
        }

        if (skillData.m_ExpFlashData != null)
        {
            AddPreload(skillData.m_ExpFlashData.m_ExplosionPrefab, true, true, destroy_type, loading_type);
        }
    }
}
