/*
 * Runs a real-time battle scene as a game-state machine on top of NGameManager. The state
 * callbacks spawn each side's deck by game mode, play intro camera paths and wave cutscenes, start
 * and end each wave's battle, and pass clear, reward, game-over and exit handling to per-mode
 * NSession routines. While battle is enabled and no turn-queue action is running, Update lets the
 * deck and enemy managers think and then drains a shared queue of player and skill pairs by
 * telling each queued player's AI to act. States mostly advance through SetGameState and delayed
 * coroutines: BattleEnd schedules IntroWave, and IntroWave either hands off to WaveCutScene or
 * starts a coroutine that waits until the deck is ready and then sets BattleBegin. The enemy
 * manager's m_WaveIndex sets the spot indexes used for moving decks, placing the battle cage and
 * framing the victory camera.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NRealTurnGameManager : NGameManager
{
    /// <summary>
    /// One pending turn-queue entry. AddTurnQueue rejects only an identical player and skill pair,
    /// so one player can hold several entries with different skills; m_SkillData can be null, and
    /// ProcQueue then treats the entry as a non-ultimate action.
    /// </summary>
    public class NQueueInfo
    {
        public NPlayer m_Player;
        public NSkillData m_SkillData;
    }

    /// <summary>
    /// Boss music, played by OnGameState_IntroWaveCo when GetPlayerByClass(7) finds a player and an
    /// audio manager exists; a null clip means the music is left unchanged.
    /// </summary>
    public AudioClip m_MusicBossObject;

    /// <summary>
    /// Pending turn actions in insertion order. Entries leave through ProcQueue after their AI is
    /// notified, through either ClearTurnQueue overload, or through ClearSpawnRoot.
    /// </summary>
    protected List<NQueueInfo> m_QueuePlayerList = new List<NQueueInfo>();
    /// <summary>
    /// Seconds OnGameState_IntroWave waits before running wave intro actions on later waves; when
    /// the enemy wave index is 0 the wait is forced to 0. Battle begin polling starts 0.5 s after
    /// this wait.
    /// </summary>
    public float m_WaveWaitTime;

    /// <summary>
    /// Instantiated at each BattleBegin midway between the two sides' spots. m_BattleCageObj holds
    /// the single live instance, which is destroyed before a new one is made and again at
    /// BattleEnd.
    /// </summary>
    public GameObject m_BattleCagePrefab;
    GameObject m_BattleCageObj;

    /// <summary>
    /// Gate for Update: while false, neither AI thinking nor queue processing runs. Only
    /// SetBattleEnable changes it.
    /// </summary>
    protected bool m_EnableBattle = true;

    public GameObject[] m_CoverObjList; // 컷씬때 가림용도 오브젝트 리스트

    /// <summary>
    /// m_CamIntroPath is used only when the intro auto-plays on the first wave of both sides;
    /// m_CamGamePath is the normal battle path. m_CamIntroCut makes OnEnd_IntroPathAni snap the
    /// camera onto the game path.
    /// </summary>
    public CameraPath m_CamIntroPath = null;
    public CameraPath m_CamGamePath = null;
    public bool m_CamIntroCut = false;

    /// <summary>
    /// Turns on the navigation gizmos drawn in OnDrawGizmos.
    /// </summary>
    public bool m_DebugNavi;
    /// <summary>
    /// Handle of the battle-begin coroutine started by OnGameState_IntroWave; while it is non-null
    /// a second one is not started. The coroutine sets it back to null just before it requests
    /// BattleBegin. OnPath_StarUp starts the same coroutine without storing it here.
    /// </summary>
    private Coroutine m_CoBattleBegin;

    /*** Local Variable ***/

	public bool EnableBattle
	{
		// Read-only view of the gate that SetBattleEnable sets.
		get { return m_EnableBattle; }
	}

    /*** MonoBehaviour Methods ***/

    protected override void Awake()
    {
        // The base class is set up before this instance registers itself as the real-time
        // singleton.
        base.Awake();
        // Singleton
        sm_RtInstance = this;
    }
    protected override void Start()
    {
        base.Start();
        // Copies the AutoSkill option into both cinematic lock flags: with auto skill on, camera
        // focus and fade are locked; with it off, or with no option object, both are unlocked.
        // Nothing changes when no NCineConfig exists.
        if (NCineConfig.sm_Instance != null)
        {
            if (NGameOption.sm_Instance != null && NGameOption.sm_Instance.AutoSkill == true)
            {
                NCineConfig.sm_Instance.m_LockCameraFocus = true;
                NCineConfig.sm_Instance.m_LockFade = true;
            }
            else
            {
                NCineConfig.sm_Instance.m_LockCameraFocus = false;
                NCineConfig.sm_Instance.m_LockFade = false;
            }
        }        
    }
    protected override void OnDestroy()
    {
        // Base teardown runs first; the singleton reference is cleared afterwards whichever
        // instance it points to.
        base.OnDestroy();
        // Singleton
        sm_RtInstance = null;
    }
    public override void OnLoadingComplete()
    {
        base.OnLoadingComplete();
    }

    protected override void Update()
    {
        base.Update();

        // AI thinking is held back while tactical selection is active or a tutorial is playing,
        // but queued actions are still processed in those cases. Both steps are skipped while
        // battle is disabled or IsTurnQueueAction reports an action in progress.
        bool think = true;
        if (NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.TacticalMode != NTacticalSystemGui.NTacticalMode.Select_None)
        {
            think = false;
        }
        if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying() == true)
        {
            think = false;
        }

        if (m_EnableBattle == true && IsTurnQueueAction() == false)
        {
            if (think == true)
            {
                ThinkAi();
            }
            ProcQueue();
        }
    }

    /*** Game Management Methods ***/

    public override void ProcQueue()
    {
        // Walks the queue in order. Entries that are null or have no player are collected for
        // removal; entries whose player has an AI are notified through OnAiNotify_TurnQueueAction
        // and collected; entries whose player has no AI stay queued. Removal waits until after the
        // loop so indexes stay valid while iterating. Example: [A normal, B ultimate, C normal],
        // all with AI, notifies A and B, removes them, and leaves C for a later frame.
        List<NQueueInfo> cleanupList = new List<NQueueInfo>();
        for (int i = 0; i < m_QueuePlayerList.Count; ++i)
        {
            NQueueInfo queueInfo = m_QueuePlayerList[i];
            if (queueInfo == null || queueInfo.m_Player == null)
            {
                cleanupList.Add(queueInfo);
                continue;
            }

            if (queueInfo.m_Player.m_Ai != null)
            {
                queueInfo.m_Player.m_Ai.OnAiNotify_TurnQueueAction();

                cleanupList.Add(queueInfo);
            }

            // The check runs after notification, so the ultimate entry is processed itself and
            // only the entries behind it wait for a later frame.
            if (queueInfo.m_SkillData != null && queueInfo.m_Player.m_Ai != null && queueInfo.m_Player.m_Ai.IsUltimateSkill(queueInfo.m_SkillData))
            {
                break;
            }
        }

        for (int i = 0; i < cleanupList.Count; ++i)
        {
            m_QueuePlayerList.Remove(cleanupList[i]);
        }
        cleanupList = null;
    }

    public override void ChangeToNext(bool clear)
	{
		NGameMode curGameMode = GetGameMode();

		// Invade always returns to the invade stage; every other mode goes back to the stage the
		// session recorded last, and the load is then started.
		if(curGameMode == NGameMode.Invade)
		{
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Invade;
		}
		else
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.LastSceneStage();
		}

		LoadToSceneStage();
    }

    /*** Game State ***/

    public override void OnGameState_GameBegin()
    {
        // Base game-begin handling runs first. Player spawning below happens only when a deck
        // manager exists.
        base.OnGameState_GameBegin();

        // 여기서 주인공(용사) 스폰
        if (NDeckManager.sm_Instance != null)
        {
            // Picks the spawn coroutine for the mode; an enum value not listed here spawns
            // nothing. Challenge and PvPFriend also show the challenge intro panel and force auto
            // skill on.
            switch (GetGameMode())
            {
            case NGameMode.None:
            case NGameMode.Adventure:
            case NGameMode.CrystalDungeon:
            case NGameMode.Infinity:
            case NGameMode.Dragon:
            case NGameMode.GuildWar:
            case NGameMode.Quest:
            case NGameMode.DailyDungeon:
            case NGameMode.Event:
            case NGameMode.Story:
                StartCoroutine(NDeckManager.sm_Instance.SpawnDeckCo());
                break;
            case NGameMode.DeathTemple:
                StartCoroutine(NDeckManager.sm_Instance.SpawnSurvivalDeckCo());
                break;
            case NGameMode.RoadTrial:
                StartCoroutine(NDeckManager.sm_Instance.SpawnRoadTrialDeckCo());
                break;
            case NGameMode.Challenge:
            case NGameMode.PvPFriend:
                StartCoroutine(NDeckManager.sm_Instance.SpawnChallengeDeckCo());
                GameObject panelRes = AssetLoader.LoadAsset<GameObject>("bundle/gui/challenge/NPanelChallengeIntroGuiPreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                SetGameGui(panelRes);

                if (NGameOption.sm_Instance != null)
                {
                    NGameOption.sm_Instance.SetAutoSkill(true);
                }
                break;
            case NGameMode.Invade:
                StartCoroutine(NDeckManager.sm_Instance.SpawnInvadeDeckCo(0f));
                break;
            case NGameMode.GameView:
                StartCoroutine(NDeckManager.sm_Instance.SpawnGameViewCo());
                break;
            case NGameMode.Raid:
                StartCoroutine(NDeckManager.sm_Instance.SpawnRaidCo());
                break;
            }
        }
    }

    public override void OnGameState_IntroStage()
    {
        base.OnGameState_IntroStage();
        // IntroStage moves on to IntroWave at once through SetGameStateCo with a zero delay.
        StartCoroutine(SetGameStateCo(NGameState.NGameState_IntroWave, 0f));
    }

    public override void OnGameState_IntroWave()
    {
        // Deck info and the tactical button are hidden for the whole intro;
        // OnGameState_BattleBegin shows them again.
        if (NSceneGameRootGui.sm_Instance != null)
        {
            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
            NSceneGameRootGui.sm_Instance.ShowTactical(false);
        }

        //배틀 시작 X
        bool bAutoPlay = false;
        // The intro camera path may auto-play only when both the deck and the enemy manager are
        // still at wave index 0, that is, the first wave of the stage.
        if (NDeckManager.sm_Instance != null && NDeckManager.sm_Instance.m_WaveIndex == 0 &&
            NEnemyManager.sm_Instance != null && NEnemyManager.sm_Instance.m_WaveIndex == 0)
        {
            bAutoPlay = true;
        }

        NCutSceneData cutScene = GetWaveCutScene();
        // With ResumeGame the flag is reset and the game GUI restored, and a wave cutscene with
        // m_GoGame turns auto play off. With None, an existing wave cutscene moves the state to
        // WaveCutScene instead. With SkipCutScene the flag is only reset and the intro goes on.
        switch (m_SkipCutScene)
        {
        case NSkipCutScene.ResumeGame:
            m_SkipCutScene = NSkipCutScene.None;

            if (NSceneGameRootGui.sm_Instance != null)
            {
                NSceneRootGuiBase root = NSceneGameRootGui.sm_Instance;
                NSceneGameRootGui.sm_Instance.ClearGameGui();
                NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(true);
            }

            if (bAutoPlay == true && cutScene != null && cutScene.m_GoGame == true)
            {
                bAutoPlay = false;
            }
            break;
        case NSkipCutScene.None:
            if (cutScene != null)
            {
                // 컷씬 처리 시작
                SetGameState(NGameState.NGameState_WaveCutScene);
                // Returning here skips the base intro and all camera setup;
                // OnGameState_WaveCutScene re-enters IntroWave later with SkipCutScene set when
                // the cutscene's m_GoGame is true.
                return;
            }
            break;
        case NSkipCutScene.SkipCutScene:
            m_SkipCutScene = NSkipCutScene.None; // 넘어가서 더이상 컷씬인걸 검사하지 않지만, 검사해서 넘길 수도 있어서..
            break;
        }

        //주인공 카메라 연출
        base.OnGameState_IntroWave();

        // Exactly one of three camera setups runs: the intro path on a first-wave auto play,
        // otherwise the game path if it is active, otherwise a plain chase. Only the intro path
        // branch leaves bAutoPlay true.
        CameraPath playPath = null;
        CameraPathAnimator pathAni = null;

        // The camera chases the intro path with its state cleared, and the path animator plays.
        // Because bAutoPlay stays true, the coroutine block below is skipped; OnPath_StarUp starts
        // the same pair of coroutines instead.
        if (bAutoPlay == true && m_CamIntroPath != null && m_CamIntroPath.isActiveAndEnabled == true)
        {
            playPath = m_CamIntroPath;
            pathAni = playPath.GetComponent<CameraPathAnimator>();

            if (m_MainCamera)
            {
                m_MainCamera.SetCameraPathChase(playPath, true);
            }

            m_MainCamera.SetNextCameraState(NCameraState.CameraState_None);
            m_MainCamera.SetCameraNone();

            if (pathAni)
            {
                pathAni.Play();
            }
        }
        else if (m_CamGamePath != null && m_CamGamePath.isActiveAndEnabled)
        {
            playPath = m_CamGamePath;
            pathAni = playPath.GetComponent<CameraPathAnimator>();

            // If the intro animator is still playing, the camera is not redirected to the game
            // path here; OnEnd_IntroPathAni switches it once the intro finishes.
            bool isIntroAni = false;
            if (m_CamIntroPath != null)
            {
                CameraPathAnimator introAni = m_CamIntroPath.GetComponent<CameraPathAnimator>();
                if (introAni != null)
                {
                    isIntroAni = introAni.isPlaying;
                }
            }

            if (m_MainCamera != null && isIntroAni == false)
            {
                if (pathAni)
                {
                    // The game path animator turns toward the camera's own target instead of using
                    // its own orientation.
                    pathAni.orientationTarget = m_MainCamera.CamTarget;
                    pathAni.orientationMode = CameraPathAnimator.orientationModes.followTransform;
                }

                m_MainCamera.SetCameraPathChase(playPath, false);
            }
            bAutoPlay = false;
        }
        else
        {
            if (m_MainCamera)
            {
                m_MainCamera.SetCameraChase(true);
            }
            bAutoPlay = false;
        }


        if (bAutoPlay == false) // 메인 카메라가 게임 진행을 하고 있다면
        {
            // Example: with m_WaveWaitTime 2 on the second wave, intro actions run at 2 s and
            // readiness polling starts at 2.5 s; on enemy wave 0 they run at 0 s and 0.5 s.
            float waitTime = m_WaveWaitTime;
            if (NEnemyManager.sm_Instance.m_WaveIndex == 0)
            {
                waitTime = 0f;
            }

			StartCoroutine(OnGameState_IntroWaveCo(waitTime));

            // Challenge and PvPFriend run the intro actions but never start the battle-begin
            // coroutine from here.
            switch(GetGameMode())
            {
                case NGameMode.Challenge:
                case NGameMode.PvPFriend:
                break;

                default:
            if (m_CoBattleBegin == null)
            {
                m_CoBattleBegin = StartCoroutine(IntroWaveCo_BattleBeginCo(waitTime + 0.5f));
            }
                break;
            }
        }

        // DeathTemple shows the floor as a 1-based number taken from the enemy wave index, so
        // index 0 displays floor 1.
        if (GetGameMode() == NGameMode.DeathTemple && NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_StageName != null)
        {
            NSceneGameRootGui.sm_Instance.m_StageName.text = string.Format( NUtil.Localize("Fomat_DeathTemple_Floor"), NEnemyManager.sm_Instance.m_WaveIndex + 1 );
        }
    }

    public void OnPath_Chase() // 연출대 정찰 카메라 시작
    {
        if (m_MainCamera != null)
        {
            // Living enemies go to the camera's chase list; entries that are null, dead or without
            // a player object are skipped. The list is added to the chase targets rather than
            // replacing them.
            List<GameObject> chaseList = new List<GameObject>();

            // 적군은 추격 대상에 추가
            if (NEnemyManager.sm_Instance != null)
            {
                foreach (var player in NEnemyManager.sm_Instance.m_PlayerList)
                {
                    if (player == null || player.m_Death == true || player.m_Player == null) continue;

                    chaseList.Add(player.m_Player.gameObject);
                }
            }

            m_MainCamera.AddChaseList(chaseList);
        }
    }

    // -> StarUp 시퀀서에 키가 있다.
    public void OnPath_StarUp() // 주인공 스타업
    {
        // Runs the intro actions with no delay and starts battle-begin polling 0.5 s later, the
        // same pair OnGameState_IntroWave starts in its non-auto-play path.
        StartCoroutine(OnGameState_IntroWaveCo(0));
        StartCoroutine(IntroWaveCo_BattleBeginCo(0.5f));
    }

    public void OnEnd_IntroPathAni()
    {
        // The intro animator is detached from the object it was moving before the camera is moved
        // onto the game path.
        if (m_CamIntroPath != null)
        {
            CameraPathAnimator introAni = m_CamIntroPath.GetComponent<CameraPathAnimator>();
            if (introAni != null)
            {
                introAni.animationObject = null;
            }
        }

        // 인트로 - 카메라 경로 바꿔주기
        if (m_CamGamePath != null && m_CamGamePath.isActiveAndEnabled)
        {
            CameraPath playPath = m_CamGamePath;

            CameraPathAnimator pathAni = playPath.GetComponent<CameraPathAnimator>();
            if (pathAni != null && m_MainCamera != null)
            {
                pathAni.orientationTarget = m_MainCamera.CamTarget;
                pathAni.orientationMode = CameraPathAnimator.orientationModes.followTransform;
            }

            if (m_MainCamera)
            {
                m_MainCamera.CamPath = m_CamGamePath;
                m_MainCamera.SetCameraPathChase(m_CamGamePath, false);

                if (m_CamIntroCut == true)
                {
                    m_MainCamera.AttachCamOnPath();
                }
            }
        }
    }

    public IEnumerator IntroWaveCo_BattleBeginCo(float waitTime)
    {
        // The coroutine first waits out the given delay, then polls until battle can begin, moves
        // the camera to frame the fight, switches to chase, and finally requests BattleBegin.
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        while (true)
        {
            // Each poll waits 0.5 s plus one frame. Battle begins only once the deck reports
            // ready, no camera path animation or cutscene is playing, no pause dialog exists, and
            // the base class's m_IntroWaitTime is at most zero. With no deck manager, polling
            // never ends.
            yield return new WaitForSeconds(0.5f);

            bool allReady = false;
            if (NDeckManager.sm_Instance != null)
            {
                allReady = NDeckManager.sm_Instance.IsReadyToBattle();
            }

            if (m_MainCamera != null && m_MainCamera.CamPath != null && m_MainCamera.IsPlayPathAnimation() == true) allReady = false;   // 경로 연출 중
            if (NCutSceneDirector.sm_Instance != null && NCutSceneDirector.sm_Instance.IsPlaying() == true) allReady = false;           // 컷씬 연출 중
            if (NGamePauseDlg.sm_Instance != null) allReady = false;            // 일시정지 중 이라면
            if (allReady == true && m_IntroWaitTime <= 0)
            {
                break;
            }
            yield return null;
        }

        // 본진 정면으로 카메라 이동
        if (m_MainCamera != null && m_MainCamera.ChaseList != null)
        {
            // Enemies join the chase list first so the framing bounds cover both sides.
            if (NEnemyManager.sm_Instance != null) NEnemyManager.sm_Instance.AddChaceList();
            
            // The camera target is the center of the chase list's bounds plus m_ChaseTarOffset,
            // and the camera position is the point on the camera path that GetPathPos returns for
            // that target.
            Bounds box = m_MainCamera.GetElementsBounds(m_MainCamera.ChaseList);
            Vector3 camTar = box.center + m_MainCamera.m_ChaseTarOffset;
            Vector3 camPos = m_MainCamera.GetPathPos(camTar);

            // The camera move and speed boost apply only when the game path is active; otherwise
            // the camera stays where it is.
            if (m_CamGamePath != null && m_CamGamePath.isActiveAndEnabled)
            {
                m_MainCamera.CamPath = m_CamGamePath;
               m_MainCamera.SetCamTargetMaxDist();
                m_MainCamera.m_AddCameraSpeed = 10f;
                m_MainCamera.SetCameraMove(camPos, camTar, true);
            }

            // Yields one frame at a time while the camera is in the Move state; if no move was
            // started and the camera is not already moving, this exits at once.
            while (true)
            {
                if (m_MainCamera.CameraState == NCameraState.CameraState_Move) yield return null;
                else break;
            }
        }

        if (m_MainCamera)
        {
            m_MainCamera.SetCameraChase(true);
        }

        // The handle is cleared before the state change so a later IntroWave can start a fresh
        // coroutine.
        m_CoBattleBegin = null;
        SetGameState(NGameState.NGameState_BattleBegin);

        yield return null;
    }
    IEnumerator OnGameState_IntroWaveCo(float waitTime)
    {
        // Runs the wave intro: emotion reactions, moving both sides to their battle spots, the
        // speed bump, spawning the wave, and the boss intro.
        if (waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
		}

        if (NDeckManager.sm_Instance != null)
        {
            NDeckManager.sm_Instance.OnEmotion_GameState(NGameState.NGameState_IntroWave);
        }
        if (NEnemyManager.sm_Instance != null)
        {
            NEnemyManager.sm_Instance.OnEmotion_GameState(NGameState.NGameState_IntroWave);
        }

        // 웨이브가 다음으로 넘어가면 무주웨이브 카운트가 내려간다. 그래서 -1
        if (NDeckManager.sm_Instance != null)
        {
            // The user deck uses the enemy wave index as its spot index, while the enemy side is
            // given that index minus one.
            NDeckManager.sm_Instance.DeckPlayerMoveToBattleSpot(NTeamFlag.User, NEnemyManager.sm_Instance.m_WaveIndex);
        }
        if (NEnemyManager.sm_Instance)
        {
            NEnemyManager.sm_Instance.DeckPlayerMoveToBattleSpot(NTeamFlag.Enemy, NEnemyManager.sm_Instance.m_WaveIndex - 1);
        }

        // 게임의 배속을 웨이브 시작 시 올려준다.
        if (NGameOption.sm_Instance != null)
        {
            // The speed bump applies on waves after the first when no cutscene is playing, and in
            // Raid on every wave. OnGameState_BattleBegin later overwrites TimeScale with
            // GameAcceleration(), so the bump lasts only until the battle begins.
            bool isCutScene = false;
            if (NCutSceneDirector.sm_Instance != null && NCutSceneDirector.sm_Instance.IsPlaying())
            {
                isCutScene = true;
            }

            if ((isCutScene == false && NEnemyManager.sm_Instance.m_WaveIndex > 0) || GetGameMode() == NGameMode.Raid)
            {
                NSession.TimeScale += NConstantsCS.GameSetting.AddWaveAcceleration;
            }
        }

        // The skip flag is set by OnGameState_WaveCutScene, which has already spawned the wave,
        // and by OnGameState_SpawnTroop. It is consumed once here so the wave is not spawned
        // twice.
        if (m_SkipWaveSpawn == true)
        {
            m_SkipWaveSpawn = false;
        }
        else
        {
            SpawnWave();
        }

        // 웨이브 시작시 대사 연출
        NGameMode gameMode = GetGameMode();
        GameObject panelWaveIntroGuiRes = null;
        // Only the listed modes check for a boss; Invade and any other mode skip it. The boss
        // panel loads only when a cutscene director exists and is idle, and it appears 0.5 s later
        // through SetGameGuiCo.
        switch (gameMode)
        {
        case NGameMode.Adventure:
        case NGameMode.CrystalDungeon:
        case NGameMode.Infinity:
        case NGameMode.Dragon:
        case NGameMode.GuildWar:
        case NGameMode.DeathTemple:
        case NGameMode.Challenge:
        case NGameMode.Quest:
        case NGameMode.DailyDungeon:
        case NGameMode.Event:
        case NGameMode.Raid:
        case NGameMode.PvPFriend:
        case NGameMode.Story:
        case NGameMode.RoadTrial:
            NPlayer bossEnemy = GetPlayerByClass(7);
            if (bossEnemy != null)
            {
                if (NAudioManager.sm_Instance && m_MusicBossObject != null)
                    NAudioManager.sm_Instance.PlayMusic(m_MusicBossObject);
                
                if (NCutSceneDirector.sm_Instance != null && NCutSceneDirector.sm_Instance.IsPlaying() == false)
                {
                    panelWaveIntroGuiRes = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NPanelBossAppearGuiPreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                }
            }
            break;
        case NGameMode.Invade:
            break;
        }

        if (panelWaveIntroGuiRes != null)
        {
            StartCoroutine(SetGameGuiCo(0.5f, panelWaveIntroGuiRes));
        }
    }

    public override void OnGameState_WaveCutScene()
    {
        // Without a cutscene director or a stage instance, no cutscene can run, so the battle
        // begins directly.
        if (NCutSceneDirector.sm_Instance == null || NStageInstance.sm_Instance == null)
        {
            SetGameState(NGameState.NGameState_BattleBegin);
            return;
        }

        NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
        if (stageData != null)
        {
            // Nothing further happens when the enemy wave index lies beyond the stage's wave list
            // or the wave has no cutscene.
            if (NEnemyManager.sm_Instance.m_WaveIndex < stageData.m_SpawnWaveTroopList.Count)
            {
                NCutSceneData waveCutScene = stageData.m_SpawnWaveTroopList[NEnemyManager.sm_Instance.m_WaveIndex].m_WaveCutSceneData;
                if (waveCutScene != null)
                {
                    // The wave is spawned now, with the skip flag set so the later
                    // OnGameState_IntroWaveCo does not spawn it again. Pending turn actions,
                    // reserved skills and active skills are cleared so nothing acts during the
                    // cutscene.
                    m_SkipWaveSpawn = true;
                    SpawnWave();
                    if (waveCutScene.m_HideDeck == true)
                    {
                        NDeckManager.sm_Instance.ShowDeck(false);
                        NEnemyManager.sm_Instance.ShowDeck(false);
                    }

                    ClearTurnQueue();
                    ClearPlayerSkillReserve();
                    ClearSkill();

                    // With m_GoGame the intro is requested again right away with SkipCutScene set,
                    // so the wave intro goes ahead alongside the cutscene instead of being blocked
                    // by it.
                    if (waveCutScene.m_GoGame == true)
                    {
                        m_SkipCutScene = NSkipCutScene.SkipCutScene;
                        SetGameState(NGameState.NGameState_IntroWave);
                    }

                    float waitTime = 0f;
                    // 보스전 컷씬은 보스가 스폰 되는 것을 보여줘야 하므로 3초 정도 텀이 필요하며 컷씬에서 OnCommand_Spawn은 NPlayer가 생성되고 나서 Spawn상태가 되므로 3초가 충분하다.
                    if (NEnemyManager.sm_Instance != null && NEnemyManager.sm_Instance.m_WaveIndex > 0) waitTime = 3f;

                    StartCoroutine(OnGameState_WaveCutSceneCo(waitTime, waveCutScene));
                }
            }
        }
    }

    IEnumerator OnGameState_WaveCutSceneCo(float waitTime, NCutSceneData cutSceneData)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        // Plays the cutscene once the delay has passed.
        NCutSceneDirector.sm_Instance.PlayCutScene(cutSceneData);
    }

    public override void OnGameState_WaveClearCutScene()
    {
        // 컷씬 처리 시작
        if (NCutSceneDirector.sm_Instance == null || NStageInstance.sm_Instance == null)
        {
            SetGameState(NGameState.NGameState_BattleBegin);
            return;
        }

        NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
        if (stageData != null)
        {
			if (stageData.m_WaveClearCutScene != null)
            {
				// If the clear cutscene uses a scene path other than the stage's first one, the
				// try state is marked ClearCutScene and the cutscene-loading stage is loaded;
				// OnGameState_CutScene later reads that try state to pick this cutscene. Otherwise
				// it plays in place, hiding both decks first if it asks for that.
				if( stageData.m_StageScenePathList != null && stageData.m_StageScenePathList[0] != stageData.m_WaveClearCutScene.m_ScenePathId )
				{
					//배틀쪽의 큐에 해당 컷씬캠프는 없으므로, 컷씬 큐에 의해 컷씬이 플레이 된다.
					NStageInstance.sm_Instance.TryGameData.m_TryGameState = NTryGameData.NTryGameState.TryGameState_ClearCutScene;
					NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_CutSceneLoading;
					NGameManager.sm_GameManager.LoadToSceneStage();
				}
				else
				{
					if (stageData.m_WaveClearCutScene.m_HideDeck == true)
					{
						NDeckManager.sm_Instance.ShowDeck(false);
						NEnemyManager.sm_Instance.ShowDeck(false);
					}

					NCutSceneDirector.sm_Instance.PlayCutScene(stageData.m_WaveClearCutScene);
				}
            }
        }
    }

    public override void OnGameState_CutScene()
    {
        // Without a cutscene director or a stage instance, the state falls back to BattleBegin.
        if (NCutSceneDirector.sm_Instance == null || NStageInstance.sm_Instance == null)
        {
            SetGameState(NGameState.NGameState_BattleBegin);
            return;
        }

        NCutSceneData waveCutScene = null;

		NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if (stageData != null)
		{
		// The try state picks the cutscene: StartCutScene plays none here, ClearCutScene plays the
		// stage's wave-clear cutscene, and any other try state also plays nothing.
		if(NStageInstance.sm_Instance.TryGameData.m_TryGameState == NTryGameData.NTryGameState.TryGameState_StartCutScene)
		{
			waveCutScene = null;
		}
		else if(NStageInstance.sm_Instance.TryGameData.m_TryGameState == NTryGameData.NTryGameState.TryGameState_ClearCutScene)
		{
			waveCutScene = stageData.m_WaveClearCutScene;
		}
		}


        if (waveCutScene != null)
        {
            if(waveCutScene.m_HideDeck == true)
            {
                NDeckManager.sm_Instance.ShowDeck(false);
                NEnemyManager.sm_Instance.ShowDeck(false);
            }

            NCutSceneDirector.sm_Instance.PlayCutScene(waveCutScene);
        }
    }

    public override void OnGameState_BattleBegin()
    {
        base.OnGameState_BattleBegin();

        // After a skipped or resumed cutscene the game GUI group is cleared and shown again. The
        // flag itself is not reset here.
        switch (m_SkipCutScene)
        {
            case NSkipCutScene.ResumeGame:
            case NSkipCutScene.SkipCutScene:
                if (NSceneGameRootGui.sm_Instance != null)
                {
                    NSceneRootGuiBase root = NSceneGameRootGui.sm_Instance;
                    NSceneGameRootGui.sm_Instance.ClearGameGui();
                    NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(true);
                }
                break;
        }

        if (NDeckManager.sm_Instance != null)
        {
            // The user deck is put back on the spot matching the current enemy wave index, the
            // same index the intro used.
            NDeckManager.sm_Instance.DeckPlayerMoveToBattleSpot(NTeamFlag.User, NEnemyManager.sm_Instance.m_WaveIndex);
        }

        // AI 준비
        InitThinkAi();
        // AI 게이지 보이기
        if (NDeckManager.sm_Instance != null)
        {
            // The deck and enemy AI gauges are created, and after that the deck info, gauge and
            // tactical GUI hidden during the intro are shown again.
            NDeckManager.sm_Instance.CreateDeckGauge(true);
        }
        if (NEnemyManager.sm_Instance != null)
        {
            NEnemyManager.sm_Instance.CreateDeckGauge(true);
        }

        if (NSceneGameRootGui.sm_Instance != null)
        {
            NSceneGameRootGui.sm_Instance.ShowDeckInfo(true);
            NSceneGameRootGui.sm_Instance.ShowDeckGauge(true);
            NSceneGameRootGui.sm_Instance.ShowTactical(true);
        }

        if (NGameOption.sm_Instance != null)
        {
            // TimeScale is reset to the option's acceleration, which drops the per-wave bump added
            // during the intro.
            NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
        }

        // 아이콘 및 도착지 표시 방향 계산
        if (m_MainCamera != null && m_MainCamera.CamPath != null)
        {
            // BaseViewDirection points from the center of the chase list's bounds to the camera
            // path position for that center; it is not normalized here.
            Bounds box = m_MainCamera.GetElementsBounds(m_MainCamera.ChaseList);
            Vector3 camPos = m_MainCamera.GetPathPos(box.center);
            m_MainCamera.BaseViewDirection = camPos - box.center;
        }

        // 전투 시작 시 캐릭터 움직일 경우를 위하여 좌표 저장
        BackUpRecoverTransform();

        // Challenge and PvPFriend get no wave-purpose panel. For other modes the panel is pushed
        // only when the game GUI is visible and no panel exists yet, and whichever panel exists is
        // then enabled.
        if (GetGameMode() != NGameMode.Challenge && GetGameMode() != NGameMode.PvPFriend)
        {
            bool isShowGameGui = true;
            if (NSceneGameRootGui.sm_Instance != null)
            {
                isShowGameGui = NSceneGameRootGui.sm_Instance.ShowGameGui;
            }

            if (isShowGameGui == true && NWavePurposeGui.sm_Instance == null && string.IsNullOrEmpty("bundle/gui/ingame/NWavePurposeGuiPreFab.prefab") == false)
            {
                PushDialog("bundle/gui/ingame/NWavePurposeGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
            }

            if (NWavePurposeGui.sm_Instance != null)
            {
                NWavePurposeGui.sm_Instance.EnableWavePurpose = true;
            }
        }

        if (m_BattleCagePrefab != null)
        {
            // Any cage left over is destroyed first so only one exists.
            if (m_BattleCageObj != null)
            {
                Destroy(m_BattleCageObj);
                m_BattleCageObj = null;
            }

            // Example: at enemy wave index 2 the cage sits midway between deck spot 3 and enemy
            // spot 2 and faces from the deck spot toward the enemy spot.
            m_BattleCageObj = Instantiate(m_BattleCagePrefab);
            int index = NEnemyManager.sm_Instance.m_WaveIndex;
            Vector3 pivot1 = NDeckManager.sm_Instance.GetSpotPos(index + 1);
            Vector3 pivot2 = NEnemyManager.sm_Instance.GetSpotPos(index);

            m_BattleCageObj.transform.position = (pivot2 + pivot1) / 2;
            m_BattleCageObj.transform.rotation = Quaternion.LookRotation(pivot2 - pivot1);
        }

        // 레이어 충돌처리
        SetIgnoreLayerCollision();

        if ( GetGameMode()==NGameMode.DeathTemple )
        {
            if (NEnemyManager.sm_Instance != null)
            {
                // The notice shows the 1-based wave over the survival maximum, e.g. index 0 gives
                // 1/max.
                NNotice.OpenNotice( string.Format("{0}/{1} 웨이브 시작", NEnemyManager.sm_Instance.m_WaveIndex + 1, NConstantsCS.Survival.MaxSuvivalWave) );
            }
        }

        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.ProcessTutorial();
        }
    }

    public override void OnGameState_BattleEnd()
    {
        base.OnGameState_BattleEnd();

        // The wave-purpose panel goes away, deck AI stops, turn-queue processing time is set to 0
        // on both sides, and the tactical toggle is switched off.
        if (NWavePurposeGui.sm_Instance != null)
        {
            NWavePurposeGui.sm_Instance.DestroyAfterPresent();
        }

        // 배틀이 끝나면 AI 정지
        if (NDeckManager.sm_Instance) NDeckManager.sm_Instance.SetAiState_None();
        SetTurnQueueProcTime(0);

        if (NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_TgTactical != null
            && NSceneGameRootGui.sm_Instance.m_TgTactical.value == true)
        {
            NSceneGameRootGui.sm_Instance.m_TgTactical.value = false;
        }

        if (NDeckManager.sm_Instance)
        {
            // At battle end the user deck moves to the spot for the enemy wave index minus one,
            // whereas BattleBegin used the index itself.
            NDeckManager.sm_Instance.DeckPlayerMoveToBattleSpot(NTeamFlag.User, NEnemyManager.sm_Instance.m_WaveIndex - 1);
        }

        if (GetGameMode() == NGameMode.Invade && NEnemyManager.sm_Instance != null)
        {
            // Enemy objects are gathered now and destroyed 4 s later in Invade only; entries
            // already destroyed by then are skipped.
            List<GameObject> destroyList = new List<GameObject>();
            foreach (var enemy in NEnemyManager.sm_Instance.m_PlayerList)
            {
                if (enemy == null || enemy.m_Player == null) continue;

                destroyList.Add(enemy.m_Player.gameObject);
            }
            StartCoroutine(DestroyObjListCo(destroyList, 4f));
        }

        if (m_BattleCageObj != null)
        {
            Destroy(m_BattleCageObj);
            m_BattleCageObj = null;
        }

        // After 0.1 s the state returns to IntroWave, which starts the next wave's intro.
        StartCoroutine(SetGameStateCo(NGameState.NGameState_IntroWave, 0.1f));
    }

    IEnumerator DestroyObjListCo(List<GameObject> destroyList, float waitTime)
    {
        // A null list ends the coroutine without waiting.
        if (destroyList == null) yield break;

        if (waitTime > 0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        foreach(var go in destroyList)
        {
            if (go == null) continue;
            Destroy(go);
        }
        yield return null;
    }

    public override void OnGameState_SpawnTroop()
    {
        base.OnGameState_SpawnTroop();

        // The skip flag keeps OnGameState_IntroWaveCo from spawning a wave, since the invade deck
        // is spawned here instead.
        m_SkipWaveSpawn = true;
        StartCoroutine(NDeckManager.sm_Instance.SpawnInvadeDeckCo(0f));
    }

    IEnumerator ChangePreStage( float time )
    {
		// Waits the given seconds and then calls the base class's non-coroutine ChangePreStage.
		if (time > 0f)
		{
			yield return new WaitForSeconds(time);
		}

		ChangePreStage();

        yield return null;
    }

    public override void OnGameState_GameClear()
    {
        base.OnGameState_GameClear();
        // Clear handling removes the wave-purpose panel, disables picking, switches the tactical
        // toggle off, ends any running tutorial without completing it, and closes tooltips before
        // stopping the characters.
        if (NWavePurposeGui.sm_Instance != null)
        {
            NWavePurposeGui.sm_Instance.DestroyAfterPresent();
        }

        if (NPickManagerBase.sm_Instance != null)
        {
            NPickManagerBase.sm_Instance.enabled = false;
        }

        if (NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_TgTactical != null
            && NSceneGameRootGui.sm_Instance.m_TgTactical.value == true)
        {
            NSceneGameRootGui.sm_Instance.m_TgTactical.value = false;
        }

        if (NTutorialManagerGui.sm_Instance != null)
        {
            if (NTutorialManagerGui.sm_Instance.IsTutoPlaying() == true)
            {
                NTutorialManagerGui.sm_Instance.FinishTutorial(false);
            }
        }

        NTooltip.CloseToolTip();

        // Players from both sides with LifeTime above zero are gathered into one list and then set
        // to Disable in a second pass; entries without a player object are skipped.
        List<NPlayer> disablePlayerList = new List<NPlayer>();

        // 아군 리스트
        if (NDeckManager.sm_Instance != null)
        {
            for (int i = 0; i < NDeckManager.sm_Instance.m_PlayerList.Count; ++i)
            {
                NPlayer nPlayer = NDeckManager.sm_Instance.m_PlayerList[i].m_Player;
                if (nPlayer != null && nPlayer.LifeTime > 0f)
                {
                    disablePlayerList.Add(nPlayer);
                }
            }
        }

        // 적군 리스트
        if (NEnemyManager.sm_Instance != null)
        {
            for (int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; ++i)
            {
                NPlayer nPlayer = NEnemyManager.sm_Instance.m_PlayerList[i].m_Player;
                if (nPlayer != null && nPlayer.LifeTime > 0f)
                {
                    disablePlayerList.Add(nPlayer);
                }
            }
        }

        for (int i = 0; i < disablePlayerList.Count; ++i)
        {
            disablePlayerList[i].SetPlayerState(NPlayerState.Disable);
        }

        // The result sequence and the victory camera both start with no delay, so they run side by
        // side.
        StartCoroutine(OnGameState_GameClearCo(0.0f));
        StartCoroutine(OnGameState_GameClearVictoryCamera(0.0f));
    }

    protected IEnumerator OnGameState_GameClearCo( float waitTime )
    {
        // Victory sync runs right away, before any delay.
        if (NDeckManager.sm_Instance)
        {
            NDeckManager.sm_Instance.SetVictorySync();
        }

        if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}

        if (NSceneGameRootGui.sm_Instance != null)
        {
            NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(false);
            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
            NSceneGameRootGui.sm_Instance.ShowTactical(false);
        }

        // The default wait before GameReward is 4.5 s; without result data the stage counts as a
        // success.
        float clearGuiTime = 4.5f;
        // 성공 여부 확인 후 보여줄 연출대 UI가 틀림
        bool isSuccess = true;
        if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.ResultGameData != null)
        {
            isSuccess = NStageInstance.sm_Instance.ResultGameData.Success;
        }

        NGameMode gameMode = GetGameMode();
        string clear_gui_path = string.Empty;
        // Adventure and Story show the game clear panel, and the battle group shows the battle
        // clear panel. In the last group the path stays empty, so no panel loads there, and only
        // the wait changes: 4.5 s on success, 0.5 s on failure. A mode not listed gets no panel
        // and the 4.5 s wait.
        switch (gameMode)
        {
            // 승리 시 구분지어 화면이 달라지는 연출대
        case NGameMode.Adventure:
        case NGameMode.Story:
            clear_gui_path = "bundle/gui/ingame/NPanelGameClearGuiPreFab.prefab";
            break;
            // 패배 시 구분지어 화면이 달라지는 연출대
        case NGameMode.CrystalDungeon:
        case NGameMode.Infinity:
        case NGameMode.Dragon:
        case NGameMode.Quest:
        case NGameMode.DailyDungeon:
        case NGameMode.Event:
            clear_gui_path = "bundle/gui/ingame/NPanelBattleGameClearGuiPreFab.prefab";
            break;
            // 성공 및 실패 모두 보이는 연출대
        case NGameMode.Invade:
        case NGameMode.GuildWar:
        case NGameMode.DeathTemple:
        case NGameMode.Challenge:
        case NGameMode.Raid:
        case NGameMode.PvPFriend:
        case NGameMode.RoadTrial:
            if (isSuccess == true)
            {
                clear_gui_path = string.Empty;
            }
            else
            {
                clearGuiTime = 0.5f;
            }
            break;
        }

        GameObject panelGameClearGuiObj = null;
        if (string.IsNullOrEmpty(clear_gui_path) == false)
        {
            panelGameClearGuiObj = AssetLoader.LoadAsset<GameObject>(clear_gui_path, true, GameLoad.CachingType.Mortality_LoadStep);
        }
        if (panelGameClearGuiObj != null)
        {
            SetGameGui(panelGameClearGuiObj);
        }

        // 로드 UI대기 시킬 필요가 있는지 검사
        // Quest 점령전의 경우 NPanelGameQuestResult이 연출대가 아닌 REQ,Response에서 다른 방식으로 보여지므로
        // 이곳에서 연출대를 대기하지않고 게임보상 진출을 시도한다.
        if (gameMode == NGameMode.Quest)
        {
            // Quest ends here without ever setting GameReward.
            yield break;
        }

        if (clearGuiTime > 0f)
        {
            yield return new WaitForSeconds(clearGuiTime);
        }

        SetGameState(NGameState.NGameState_GameReward);
    }

    protected IEnumerator OnGameState_GameClearVictoryCamera( float waitTime )
    {
        // Waits the given seconds, then frames the victory camera through SetVictoryCamera.
        if (waitTime > 0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        // 승리 포즈
        SetVictoryCamera();
    }

    public override void OnGameState_GameItemReward()
    {
        base.OnGameState_GameItemReward();

        // GUI is hidden and deck AI stopped before the same clear and victory-camera coroutines as
        // GameClear are started.
        if (NSceneGameRootGui.sm_Instance != null)
        {
            NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(false);
            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
            NSceneGameRootGui.sm_Instance.ShowTactical(false);
        }

        // 승리했으니 AI 정지
        if (NDeckManager.sm_Instance) NDeckManager.sm_Instance.SetAiState_None();

        if (NWavePurposeGui.sm_Instance != null)
        {
            NWavePurposeGui.sm_Instance.DestroyAfterPresent();
        }

        StartCoroutine(OnGameState_GameClearCo(0.0f));
        StartCoroutine(OnGameState_GameClearVictoryCamera(0.0f));


        NGameMode gameMode = GetGameMode();
        // Quest hands the clear to the session with CLEAR and -1 after 5 s; every other mode
        // requests GameReward after 5 s.
        switch (gameMode)
        {
        case NGameMode.Quest:
        {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_QuestStageClear(5f, NGameResult.CLEAR, -1));
        }
            break;
        default:
            StartCoroutine(DelayGameReward(5.0f));
            break;
        }
    }

    IEnumerator DelayGameReward(float waitTime)
    {
		// Waits the given seconds, then requests GameReward.
		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}

        SetGameState(NGameState.NGameState_GameReward);
    }

    public override void OnGameState_GameReward()
    {
        base.OnGameState_GameReward();

        string rewardGuiPanelBundle = string.Empty;
        NGameMode gameMode = GetGameMode();
        // Six modes have their own reward panel, and every other mode uses the generic one. The
        // panel is added to the game GUI rather than replacing it.
        switch (gameMode)
        {
        case NGameMode.Challenge:
        case NGameMode.PvPFriend:
            rewardGuiPanelBundle = "bundle/gui/challenge/NPanelChallengeRewardGuiPreFab.prefab";
            break;
        case NGameMode.Invade:
            rewardGuiPanelBundle = "bundle/gui/invade/NPanelInvadeRewardGui.prefab";
            break;
        case NGameMode.Raid:
            rewardGuiPanelBundle = "bundle/gui/raid/NPanelRaidRewardGuiPreFab.prefab";
            break;
        case NGameMode.GuildWar:
            rewardGuiPanelBundle = "bundle/gui/guild/NPanelGuildRewardGui.prefab";
            break;
        case NGameMode.DeathTemple:
            rewardGuiPanelBundle = "bundle/gui/survival/NPanelSurvivalRewardGui.prefab";
            break;
        case NGameMode.RoadTrial:
            rewardGuiPanelBundle = "bundle/gui/roadTrial/NPanelRoadTrialRewardGui.prefab";
            break;
        default:
            rewardGuiPanelBundle = "bundle/gui/ingame/NPanelRewardGuiPreFab.prefab";
            break;
        }

        GameObject panelGameRewardGui = null;

        if (string.IsNullOrEmpty(rewardGuiPanelBundle) == false)
        {
            panelGameRewardGui = AssetLoader.LoadAsset<GameObject>(rewardGuiPanelBundle, true, GameLoad.CachingType.Mortality_LoadStep);
        }

        if (panelGameRewardGui != null)
        {
            AddGameGui(panelGameRewardGui);
        }
    }

    /// <summary>
    /// 자동 게임일때 사용하는 게이라운드입니다. 전투 시작 전까지 대기한 후 게임오버가 됩니다.
    /// </summary>
    public virtual void OnGameState_GameOverWait()
    {
        // This calls the base game-over handling rather than this class's override, so no per-mode
        // session routine starts; only the wave-purpose panel, tactical button and deck gauge are
        // taken down.
        base.OnGameState_GameOver();

        if (NWavePurposeGui.sm_Instance != null)
        {
            NWavePurposeGui.sm_Instance.DestroyAfterPresent();
        }

        if (NSceneGameRootGui.sm_Instance != null)
        {
            NSceneGameRootGui.sm_Instance.ShowTactical(false);
            NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
        }
    }
    public override void OnGameState_GameOver()
    {
        base.OnGameState_GameOver();

        // Every mode is reported as FAIL after 1 s except these: Challenge passes LOSE, GameView
        // does nothing, and PvPFriend fills the result data locally and moves to GameClear instead
        // of calling the session. Raid, Invade, GuildWar and DeathTemple also pass their score
        // values.
        float waitTime = 1f;
        NGameResult gameResult = NGameResult.FAIL;
        switch (GetGameMode())
        {
        case NGameMode.Infinity:
        case NGameMode.Dragon:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InfinityClear(waitTime, gameResult));
            break;
        case NGameMode.Adventure:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureClear(waitTime, gameResult));
            break;
        case NGameMode.CrystalDungeon:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureDungeonClear(waitTime, gameResult));
            break;
        case NGameMode.Raid:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RaidGameClear(waitTime, NEnemyManager.sm_Instance.DeckTotalDamage, gameResult));
            break;
        case NGameMode.Event:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_EventClear(waitTime, gameResult));
            break;
        case NGameMode.GameView:
            break;
        case NGameMode.DailyDungeon:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_DailyDungeonClear(waitTime, gameResult));
            break;
        case NGameMode.Invade:
            if (NSession.sm_Session != null)
            {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeClear(waitTime, NInvadeInven.GetInvadeProgress(false), gameResult));
            }
            break;
        case NGameMode.GuildWar:
            int gateDamage = NGuildInven.GetTotalGateDamage();
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildWarClearGame(waitTime, gateDamage, gameResult));
            break;
        case NGameMode.DeathTemple:
            // DeathTemple's routine takes the survival point first and the wait second, unlike the
            // other routines.
            int totalSuvivalPoint = NSurvivalInven.GetTotalSurvivalPoint();
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalClear(totalSuvivalPoint, waitTime, gameResult));
            break;
        case NGameMode.RoadTrial:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialClearGame(waitTime, gameResult));
            break;
        case NGameMode.Challenge:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpClearGame(NGameResult.LOSE, waitTime));
            break;
        case NGameMode.PvPFriend:
            NStageInstance.sm_Instance.ResultGameData.Clear();
            NStageInstance.sm_Instance.ResultGameData.Success = false;
            NStageInstance.sm_Instance.ResultGameData.HonorLastPoint = NUserInstance.sm_Instance.Honor;
            if (NGameManager.sm_GameManager)
            {
                NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
            }
            break;
        case NGameMode.Quest:
            {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_QuestStageClear(waitTime, gameResult, 0));
            }
            break;

        case NGameMode.Story:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_StoryClear(waitTime, gameResult));
            break;
        }
    }
    public override void OnGameExitGame()
    {
        base.OnGameExitGame();

        // Same mode routing as OnGameState_GameOver but with EXIT and no wait. GuildWar reports
        // nothing on exit, and Challenge passes EXIT instead of LOSE.
        float waitTime = 0f;
        NGameResult gameResult = NGameResult.EXIT;
        switch (GetGameMode())
        {
        case NGameMode.Infinity:
        case NGameMode.Dragon:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InfinityClear(waitTime, gameResult));
            break;
        case NGameMode.Adventure:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureClear(waitTime, gameResult));
            break;
        case NGameMode.CrystalDungeon:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureDungeonClear(waitTime, gameResult));
            break;
        case NGameMode.Raid:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RaidGameClear(waitTime, NEnemyManager.sm_Instance.DeckTotalDamage, gameResult));
            break;
        case NGameMode.Event:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_EventClear(waitTime, gameResult));
            break;
        case NGameMode.GameView:
            break;
        case NGameMode.DailyDungeon:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_DailyDungeonClear(waitTime, gameResult));
            break;
        case NGameMode.Invade:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeClear(waitTime, NInvadeInven.GetInvadeProgress(false), gameResult));
            break;
        case NGameMode.GuildWar:
            break;
        case NGameMode.DeathTemple:
            int totalSuvivalPoint = NSurvivalInven.GetTotalSurvivalPoint();
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalClear(totalSuvivalPoint, waitTime, gameResult));
            break;
        case NGameMode.RoadTrial:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialClearGame(waitTime, gameResult));
            break;
        case NGameMode.Challenge:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpClearGame(gameResult, waitTime));
            break;
        case NGameMode.PvPFriend:
            NStageInstance.sm_Instance.ResultGameData.Clear();
            NStageInstance.sm_Instance.ResultGameData.Success = false;
            NStageInstance.sm_Instance.ResultGameData.HonorLastPoint = NUserInstance.sm_Instance.Honor;
            SetGameState(NGameState.NGameState_GameClear);
            break;
        case NGameMode.Quest:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_QuestStageClear(waitTime, gameResult, 0));
            break;
        case NGameMode.Story:
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_StoryClear(waitTime, gameResult));
            break;
        }
    }

    public override void OnGameState_GameFail()
    {
        // Failure clears and hides the game GUI, then shows the game-over panel after 1 s.
        if (NSceneGameRootGui.sm_Instance != null)
        {
            NSceneGameRootGui.sm_Instance.ClearGameGui();

            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
            NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(false);
            NSceneGameRootGui.sm_Instance.ShowTactical(false);
        }
        // The panel coroutine runs on the current game manager cast to this type; if that manager
        // is of another type, no panel is shown.
        NRealTurnGameManager rtgm = NGameManager.sm_GameManager as NRealTurnGameManager;
        if (rtgm != null)
        {
            rtgm.StartCoroutine(rtgm.SetGameGuiCo(1.0f, "bundle/gui/ingame/NPanelGameOverPreFab.prefab"));
        }

        NGameMode gameMode = GetGameMode();
        switch (gameMode)
        {
        // Adventure also reports troop death achievements through the session.
        case NGameMode.Adventure:
            if (NSession.sm_Session != null)
            {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopDeathAchievement());
            }
            break;
        }
	}
	
	public override void OnGameState_WaitFor()
	{	
        base.OnGameState_WaitFor();
    }

    /// <summary>
    /// 결과를 보고나서 나가기 처리를 합니다.
    /// </summary>
    public override void OnGameState_GameEnd()
    {
        base.OnGameState_GameEnd();
    }

    // 주인공 배틀 시작 위치 계산
    public void SetBattleTargetPosition()
    {
        // Each side that exists computes its own battle target positions.
        if (NDeckManager.sm_Instance)
        {
            NDeckManager.sm_Instance.SetBattleTargetPosition();
        }
        if (NEnemyManager.sm_Instance)
        {
            NEnemyManager.sm_Instance.SetBattleTargetPosition();
        }
    }

    protected override void SetVictoryCamera()
    {
        Vector3 midPos = Vector3.zero;
        Vector3 viewPos = Vector3.zero;

        // Example: enemy wave index 3 gives pivot 2, so the midpoint of deck spot 3 and enemy spot
        // 2 is used; index 0 gives pivot 0. If either manager is missing, the midpoint stays at
        // the origin.
        int pivotIndex = NEnemyManager.sm_Instance.m_WaveIndex - 1;
        if (pivotIndex < 0) pivotIndex = 0;

        if ( NDeckManager.sm_Instance != null && NEnemyManager.sm_Instance != null )
            midPos = (NDeckManager.sm_Instance.GetSpotPos(pivotIndex + 1) + NEnemyManager.sm_Instance.GetSpotPos(pivotIndex)) / 2;
        viewPos = midPos;

        if ( NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_MainCamera != null )
        {
            Vector3 camPos = viewPos;
            Vector3 camTar = viewPos;

            // Example: a midpoint at (10, 0, 40) puts the target at (10, 1.2, 40) and the camera
            // at (10, 3.5, 26.5), looking along +z.
            camTar.y += 1.2f;

            camPos.y += 3.5f;
            camPos.z -= 13.5f;

            NGameManager.sm_GameManager.m_MainCamera.SetCameraMove(camPos, camTar, false);
        }
    }

    /*** Public Methods ***/

    public override void ClearTurnQueue(NPlayer nPlayer)
    {
        // Removes every entry for the given player whatever its skill; a null player leaves the
        // queue untouched. Entries are collected first and removed afterwards so the index loop is
        // not disturbed.
        if (nPlayer)
        {
            List<NQueueInfo> cleanupList = new List<NQueueInfo>();

            for (int i = 0; i < m_QueuePlayerList.Count; ++i)
            {
                if (m_QueuePlayerList[i].m_Player == nPlayer)
                {
                    cleanupList.Add(m_QueuePlayerList[i]);
                }
            }

            for (int i = 0; i < cleanupList.Count; ++i)
            {
                m_QueuePlayerList.Remove(cleanupList[i]);
            }
        }
    }

    public override void ClearTurnQueue()
    {
        // The base queue is cleared first, then the local entries, so every pending action is
        // dropped.
        base.ClearTurnQueue();

        m_QueuePlayerList.Clear();
    }

    public override void AddTurnQueue(NPlayer queuePlayer, NSkillData skillData)
    {
        // A null player is ignored. An identical player and skill pair already queued makes this a
        // no-op; otherwise the entry is appended at the end, behind all pending actions.
        if (queuePlayer)
        { 
            for (int i=0; i<m_QueuePlayerList.Count;++i)
            {
                NQueueInfo queueInfo = m_QueuePlayerList[i];
                if (queueInfo.m_Player == queuePlayer && queueInfo.m_SkillData == skillData)
                {
                    return;
                }
            }

            NQueueInfo addQueueInfo = new NQueueInfo();
            addQueueInfo.m_Player = queuePlayer;
            addQueueInfo.m_SkillData = skillData;

            m_QueuePlayerList.Add(addQueueInfo);
        }
    }

    public override void SetBattleEnable(bool pause)
	{
		// The value is stored as given: true lets Update think and process the queue, false stops
		// both.
		m_EnableBattle = pause;

        // 실시간이므로 스케일 조정하지 않는다.
	}

    public bool ExistTurnQueue()
    {
        // Counts every entry, including null-player entries that ProcQueue has not yet removed.
        if( m_QueuePlayerList.Count > 0 )
        {
            return true;
        }

        return false;
    }

    protected override void ThinkAi()
    {
        // Called from Update; the deck side thinks before the enemy side, and a missing manager is
        // skipped.
        if (NDeckManager.sm_Instance != null)
        {
            NDeckManager.sm_Instance.ThinkAi();
        }

        if (NEnemyManager.sm_Instance != null)
        {
            NEnemyManager.sm_Instance.ThinkAi();
        }
    }

    public override void OnNotify_OnSpawnDeck(bool force = false)
    {
        // 전우편 스폰 Enemy에서 GameBegin은 불릴 수 없으니까 Enemy스폰시에서는 제외시킨다.
        if (m_GameState == NGameState.NGameState_GameBegin || force)
        {
            if (NSceneGameRootGui.sm_Instance)
            {
                NSceneGameRootGui.sm_Instance.InitDeckInfoGuiAllPlayer();
            }

            List<GameObject> chaseList = new List<GameObject>();

            // 주인공 리스트
            foreach(var player in NDeckManager.sm_Instance.m_PlayerList)
            {
                if (player == null || player.m_Death == true || player.m_Player == null) continue;

                chaseList.Add(player.m_Player.gameObject);
            }

            m_MainCamera.SetChaseList(chaseList);

            SetGameState(NGameState.NGameState_IntroStage);
        }
    }

    public override void OnNotify_OnEnemySpawnDeck()
    {
        // Any previous boss gauge is cleared first. A boss-class enemy gets the gauge; only when
        // none is found, a Raid stage looks for a raid-class enemy instead.
        if (NSceneGameRootGui.sm_Instance != null)
        {
            NSceneGameRootGui.sm_Instance.ClaerBossVitalGaugeObj();
        }

		NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;

        NPlayer bossEnemy = NEnemyManager.sm_Instance.FindPlayerByClass(NConstantsCS.Troops.Mob_Class_Boss);
        if (bossEnemy != null && NSceneGameRootGui.sm_Instance != null)
        {            
            if (NSceneGameRootGui.sm_Instance != null)
            {
                NSceneGameRootGui.sm_Instance.CreateBossVitalGauge(bossEnemy);
            }
        }
		else if(stageData != null && stageData.m_GameMode == NGameMode.Raid)
		{
			bossEnemy = NEnemyManager.sm_Instance.FindPlayerByClass(NConstantsCS.Troops.Mob_Class_Raid);
            if (bossEnemy != null && NSceneGameRootGui.sm_Instance != null)
            {
                if (NSceneGameRootGui.sm_Instance != null)
                {
                    NSceneGameRootGui.sm_Instance.CreateBossVitalGauge(bossEnemy);
                }
            }
		}

		// In Infinity the tower's attribute overrides every enemy's attribute; without tower data
		// the enemies keep their own.
		if(stageData != null && stageData.m_GameMode == NGameMode.Infinity)
		{
			NTowerData towerData = null;
			if (NInfiniteInven.sm_Instance != null) towerData = NInfiniteInven.sm_Instance.TowerData;

			if(towerData != null)
			{
				for (int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; ++i)
				{
					NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.Attribute = towerData.m_Attribute;
				}
			}
		}

		if(stageData != null && stageData.m_GameMode == NGameMode.DailyDungeon)
		{
			NAttribute attribute = NAttribute.None;

			// The offset from START_STAGE_INDEX divided by 4 selects the attribute: quotients 0 to
			// 5 map to Earth, Fire, Water, Light, Wind and Dark. Example: an offset of 9 gives 2,
			// Water. An offset of 24 or more leaves None, and the enemies keep their attributes.
			switch (((int)stageData.m_StageIndex - NConstantsCS.DailyDungeon.START_STAGE_INDEX) / 4)
			{
				case 0:	attribute = NAttribute.Earth; break;
				case 1:	attribute = NAttribute.Fire; break;
				case 2:	attribute = NAttribute.Water; break;
				case 3:	attribute = NAttribute.Light; break;
				case 4:	attribute = NAttribute.Wind; break;
				case 5:	attribute = NAttribute.Dark; break;
			}

			if(attribute != NAttribute.None)
			{
				for (int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; ++i)
				{
					NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.Attribute = attribute;
				}
			}
		}
    }

    // 전투시작 이전에 카메라 상황에 따라 커버 오브젝트를 숨김 보임해준다.
    public void ShowCoverObjList(bool show)
    {
        // A null or empty array does nothing. Null entries are skipped, and SetActive runs only on
        // objects whose active flag differs from the requested one.
        if (m_CoverObjList == null || m_CoverObjList.Length == 0) return;

        for (int i = 0; i < m_CoverObjList.Length; ++i)
        {
            GameObject coverObj = m_CoverObjList[i];
            if(coverObj != null && coverObj.activeSelf != show)
            {
                coverObj.SetActive(show);
            }
        }
    }

    public void SetTurnQueueProcTime(float activeTime)
    {
        // The same processing time is sent to both sides; BattleEnd passes 0.
        NDeckManager.sm_Instance.SetTurnQueueProcTime(activeTime);
        NEnemyManager.sm_Instance.SetTurnQueueProcTime(activeTime);
    }

    public override void ClearSpawnRoot()
    {
        // Besides the base cleanup, the local turn queue is emptied so no entry points at a
        // removed player.
        base.ClearSpawnRoot();

        if (m_QueuePlayerList != null)
        {
            m_QueuePlayerList.Clear();
        }
    }

    // 테스트용 부분 플레이어 이동
    public void SetPlayerMoveInfo(NPlayer nPlayer, Vector3 tarPos)
    {
    }

    private void OnDrawGizmos()
    {
        // With m_DebugNavi set, each user player gets a green sphere at its position and, while
        // navigation is active, a red line and sphere to its NavMeshAgent destination. Enemies use
        // gray and yellow the same way, and every sphere uses the player's radius.
        if (m_DebugNavi == true && NDeckManager.sm_Instance != null)
        {
            for (int i = 0; i < NDeckManager.sm_Instance.m_PlayerList.Count; ++i)
            {
                NPlayerStateInfo nPlayerStateInfo = NDeckManager.sm_Instance.m_PlayerList[i];
                if (nPlayerStateInfo.m_Player == null)
                {
                    continue;
                }

                if (nPlayerStateInfo.m_Player.m_Ai.IsNavActive() == true)
                {
                    Gizmos.color = Color.red;

                    Gizmos.DrawLine(nPlayerStateInfo.m_Player.transform.position, nPlayerStateInfo.m_Player.m_Ai.m_Navi.m_NavMeshAgent.destination);

                    Gizmos.DrawSphere(nPlayerStateInfo.m_Player.m_Ai.m_Navi.m_NavMeshAgent.destination, nPlayerStateInfo.m_Player.GetRadius());
                }

                Gizmos.color = Color.green;

                Gizmos.DrawSphere(nPlayerStateInfo.m_Player.transform.position, nPlayerStateInfo.m_Player.GetRadius());
            }
        }

        if (m_DebugNavi == true && NEnemyManager.sm_Instance != null)
        {
            for (int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; ++i)
            {
                NPlayerStateInfo nPlayerStateInfo = NEnemyManager.sm_Instance.m_PlayerList[i];
                if (nPlayerStateInfo.m_Player == null)
                {
                    continue;
                }

                if (nPlayerStateInfo.m_Player.m_Ai.IsNavActive() == true)
                {
                    Gizmos.color = Color.yellow;

                    Gizmos.DrawLine(nPlayerStateInfo.m_Player.transform.position, nPlayerStateInfo.m_Player.m_Ai.m_Navi.m_NavMeshAgent.destination);
                    Gizmos.DrawSphere(nPlayerStateInfo.m_Player.m_Ai.m_Navi.m_NavMeshAgent.destination, nPlayerStateInfo.m_Player.GetRadius());
                }

                Gizmos.color = Color.gray;

                Gizmos.DrawSphere(nPlayerStateInfo.m_Player.transform.position, nPlayerStateInfo.m_Player.GetRadius());
            }
        }
    }
    #region STATIC MEMBER VARIABLES
    /// <summary>
    /// Set by Awake and reset to null by OnDestroy, so it refers to the most recently awakened
    /// instance until any instance is destroyed.
    /// </summary>
    public static NRealTurnGameManager sm_RtInstance = null;
    #endregion
}
