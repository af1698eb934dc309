/*
 * Fills the lobby loading step's bundle tag lists and preload queue, then starts downloading and
 * loading. RegistLoad adds tags from the guild level, the tutorial and notification flags, the
 * previous stage's deck and the attendance reward cards. It then queues models for the last used
 * deck and the reward cards, plus a fixed set of GUI prefabs. OnNotify_OnDownLoadBundle moves the
 * session to its pending sub stage and starts the asset loader's preload for it. The static
 * instance exists only between Start and OnDestroy.
 */
using System;
using UnityEngine;


public class NLobbyLoading : NLoadingBase
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null whenever no lobby loading object is
    /// alive.
    /// </summary>
    public static NLobbyLoading sm_Instance = null;

    // Use this for initialization
    protected override void Start()
    {
        sm_Instance = this;

        base.Start();

        if (NSession.sm_Session)
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_LobbyLoading;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

	public override bool CleanUpUnUsedResource()
	{
		return false;
	}

    protected override void RegistLoad()
    {
        // Base registration runs first. Every tag added below is checked with Contains, so a tag
        // is never listed twice.
        base.RegistLoad();

        if (NSession.sm_Session != null)
        {
            if (m_LoadBundleTag != null)
            {
                if (NUserInstance.sm_Instance != null)
                {
					// 길드
					Int32 TempGuildLevel = NDataManager.GetGuildLevel(0);
					// A guild level of 0 or less adds nothing. For level 3 the tag "sceneLobbyLv3"
					// is added to both the download list and the load list.
					if (TempGuildLevel > 0)
					{
						string TempGuildModelName = string.Format("sceneLobbyLv{0}", TempGuildLevel);
						if (!m_DownLoadBundleTag.Contains(TempGuildModelName))
							m_DownLoadBundleTag.Add(TempGuildModelName);

						if (!m_LoadBundleTag.Contains(TempGuildModelName))
							m_LoadBundleTag.Add(TempGuildModelName);
					}

                    // Force Tutorial LoadTag
                    if (NUserInstance.sm_Instance.IsForceTutorial())
                    {
                        if (!m_LoadBundleTag.Contains("Tutorial"))
                            m_LoadBundleTag.Add("Tutorial");
                    }
                }

                if (NDataManager.sm_Instance != null && NCardTroopInven.sm_Instance != null)
                {
                    TroopType _type = TroopType.Troop_Base;

                    if (NSession.sm_Session != null)
                    {
                        // The troop type of the previous stage's slot 0 and the currently selected
                        // troop number pick the deck whose card models become load tags.
                        _type = NSession.sm_Session.GetPreStageTroopType(0);
                    }

                    NCardInstance[] _cardArray = null;
                    if (NSession.sm_Session != null)
                    {
                        _cardArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(_type, NCardTroopInven.sm_Instance.SelectedTroopsNo);
                    }

                    if (_cardArray != null)
                    {
                        foreach (NCardInstance TempCardInstance in _cardArray)
                        {
                            // Null cards and cards without data are skipped, and an empty model
                            // name adds no tag.
                            if (TempCardInstance == null)
                                continue;

                            if (TempCardInstance.CardData == null)
                                continue;

                            string TempModelName = TempCardInstance.CardData.GetModelName();
                            if (!string.IsNullOrEmpty(TempModelName))
                            {
                                if (!m_LoadBundleTag.Contains(TempModelName))
                                    m_LoadBundleTag.Add(TempModelName);
                            }
                        }
                    }
                }

                // Check NUserLevelUpDlg // 히어로 레벨업이 되면 하네메시지, 개인미션 깨도 하네메시지, 마을레벨이 되면 하네메시지 Effect에 대한
                if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.NotifyUserLevel || NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsRemainAchieveComplete)
                {
                    // The condition groups as (user present and NotifyUserLevel) or (achievement
                    // inventory present and a completion pending), because && binds tighter than
                    // ||. Either one adds the Tutorial bundle.
                    if (!m_LoadBundleTag.Contains("Tutorial"))
                        m_LoadBundleTag.Add("Tutorial");
                }
            }
        }        

        // ReprefixReward is called before slots 0 through 3 are read here and again in the preload
        // loop below.
        NAttendanceDlg.ReprefixReward();

        for (int i = 0; i < 4; ++i)
        {
            NCardData cardData;
            NItemData itemData;

            // Only slots that return true with a non-null cardData add a tag. Item-only rewards
            // add nothing.
            if (NAttendanceDlg.GetRepresentativeGoods(i, out cardData, out itemData))
            {
                if (cardData != null)
                {
                    string modelName = cardData.GetModelName();
                    if (!string.IsNullOrEmpty(modelName))
                    {
                        if (!m_LoadBundleTag.Contains(modelName))
                            m_LoadBundleTag.Add(modelName);
                    }
                }
            }
        }

        //출석 미리 로딩하기
        if (NUserInstance.sm_Instance != null && NConstants.sm_Instance != null)
        {
            string AttendanceDlgPath = "bundle/gui/achievement/NAttendanceDlgPrefab.prefab";
            if (!string.IsNullOrEmpty(AttendanceDlgPath))
            {
                // The attendance dialog is preloaded only when attendance record 0 exists and
                // today's reward is still unclaimed.
                NetAttendenceInfo attInfo = NUserInstance.sm_Instance.FindAttendenceInfo(0);
                if (attInfo != null && attInfo.TodayRewarded == false)
                    AddPreload(AttendanceDlgPath, false, true, GameLoad.CachingType.Mortality_LoadStep, GameLoad.LoadingType.Block);
            }
        }

        // 마지막 덱의 카드 모델 미리 로딩하기
        if (NCardTroopInven.sm_Instance != null)
        {
            // When no deck is saved (TroopsNo_None), the first deck is used, so its models are
            // still preloaded.
            NTroopsNo _lastTroopsNo = (NTroopsNo)NConfigManager.LastDeck;
            if (_lastTroopsNo == NTroopsNo.TroopsNo_None)
                _lastTroopsNo = NTroopsNo.TroopsNo_1;

            NCardInstance[] _deckCardArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, _lastTroopsNo);
            if (_deckCardArray != null)
            {
                foreach (NCardInstance TempCardInstance in _deckCardArray)
                {
                    if (TempCardInstance == null)
                        continue;

                    NCardData TempCardData = null;
                    if (NDataManager.sm_Instance != null)
                        TempCardData = NDataManager.sm_Instance.FindCardData(TempCardInstance.m_CardIndex);

                    if (TempCardData == null)
                    {
                        Debug.Log("NLobbyLoading::OnPre_Load index: " + TempCardInstance.m_CardIndex + "find failed.");
                    }
                    else
                    {
                        string TempModelPath = TempCardData.GetModelPath();
                        // Deck models use UseKeep caching and are also pooled. The attendance
                        // models below use Mortality_LoadStep and are not pooled.
                        AddPreload(TempModelPath, true, true, GameLoad.CachingType.UseKeep, GameLoad.LoadingType.Block);
                        AddPooling(TempModelPath);
                    }
                }
            }
        }

        // A second pass over the same four slots that preloads each card's model path instead of
        // adding a tag.
        for (int i = 0; i < 4; ++i)
        {
            NCardData cardData;
            NItemData itemData;

            if (NAttendanceDlg.GetRepresentativeGoods(i, out cardData, out itemData))
            {
                if (cardData != null)
                {
                    string modelPath = cardData.GetModelPath();
                    if (!string.IsNullOrEmpty(modelPath))
                        AddPreload(modelPath, true, true, GameLoad.CachingType.Mortality_LoadStep, GameLoad.LoadingType.Block);
                }
            }
        }

        // 새 로비가 켜지고 꺼지고하는 문제를 해결
        AddPreload("bundle/gui/hero/NSceneHeroRootGuiV3PreFab.prefab", false, true, GameLoad.CachingType.Immortality, GameLoad.LoadingType.Block);
        // These GUI prefabs use Immortality caching, unlike the step-scoped preloads above.
        AddPreload("bundle/gui/hero/NHeroDeckInvenMatGuiPrefab.prefab", false, true, GameLoad.CachingType.Immortality, GameLoad.LoadingType.Block);
        AddPreload("bundle/gui/hero/NHeroDeckInvenGuiPrefab.prefab", false, true, GameLoad.CachingType.Immortality, GameLoad.LoadingType.Block);
        AddPreload("bundle/gui/lobby/NSceneLobbyRootGuiPreFab.prefab", false, true, GameLoad.CachingType.Immortality, GameLoad.LoadingType.Block);
        AddPreload("bundle/gui/adventure/NSceneAdventureRootGuiPreFab.prefab", false, true, GameLoad.CachingType.Immortality, GameLoad.LoadingType.Block);
        AddPreload("bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab", false, true, GameLoad.CachingType.Immortality, GameLoad.LoadingType.Block);
        AddPreload("bundle/gui/post/NPostBoxPrefab.prefab", false, true, GameLoad.CachingType.Immortality, GameLoad.LoadingType.Block);
        AddPreload("bundle/gui/achievement/NPanelAdvSchoolDlgPrefab.prefab", false, true, GameLoad.CachingType.Immortality, GameLoad.LoadingType.Block);
        AddPreload("bundle/gui/achievement/NAchievementDlgPrefab.prefab", false, true, GameLoad.CachingType.Immortality, GameLoad.LoadingType.Block);

		// Queued whenever an invade history object exists, whatever it contains.
		if(NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_Invade_history != null)
		{
			AddPreload("bundle/gui/invade/NPanelInvadeNotifyPopup.prefab", false, true, GameLoad.CachingType.Mortality_LoadStep, GameLoad.LoadingType.Block);
			AddPreload("bundle/shape/effect/sceneEff/fx_bg_lobbylv1.prefab", true, true, GameLoad.CachingType.Mortality_LoadStep, GameLoad.LoadingType.Block);
		}

        StartDownloadAndLoad();
    }

	public override void OnNotify_OnDownLoadBundle()
	{
		// The sub stage becomes the target stage. The preload coroutine is run on the asset loader
		// with an empty second argument, so it is tied to the asset loader rather than to this
		// object.
		NSession.sm_Session.ToSceneStage = NSession.sm_Session.ToSubSceneStage;

		AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.OnPre_Load(NSession.sm_Session.ToSceneStage, ""));
	}
}
