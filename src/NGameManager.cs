/*
 * Runs one battle scene as a Unity component that other code reaches through the static
 * sm_GameManager. Unity's Update calls ProcGame and then UpdateTime. ProcGame counts down the
 * skill-monopoly, skill-wait, hyper-acceleration and intro-wait timers, then advances the scene
 * fade, the time-scale ramp and the separation of overlapping heroes. SetGameState is the one
 * entry point for phase changes: it stores the new state, runs the matching virtual OnGameState
 * handler, then notifies the root GUI and both card managers. Most other members forward a request
 * to NDeckManager (the user side) and NEnemyManager (the enemy side), each guarded by a null
 * check, or build damage popups, logs and the kill tally.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using CinemaDirector;
using UnityEngine.SceneManagement;

/// <summary>
/// Base game manager; derived managers override the virtual state handlers, the turn-queue methods
/// and ProcQueue, while the timers, fades and separation logic stay here.
/// </summary>
public class NGameManager : NManagerBase
{
	///////////////////////////
	//  Static Variables ...

	public static NGameManager sm_GameManager = null;	
	/// <summary>
	/// True from Awake until OnDestroy, while this instance is the registered static singleton.
	/// </summary>
	public static bool IsValid() { return sm_GameManager != null; }

	///////////////////////////
	//  Public Variables ...

	public NGameState		m_GameState;
	public NMainCamera		m_MainCamera;

	/// <summary>
	/// Skybox saved by ShowStageProb(false), so that ShowStageProb(true) can put it back.
	/// </summary>
	protected Material		m_BackupSkyMtrl;

	public GameObject m_StageProb;

	/// <summary>
	/// Pool that GetFootEffRand draws from; null or empty makes it return null.
	/// </summary>
	public GameObject[] m_RandFootStepEffects = null;

	/// <summary>
	/// 스테이지 실패하면 늘림, 스테이지 클리어하면 1로 초기화됨
	/// </summary>
	[HideInInspector]
	public int				m_GameContinue;  

	/// <summary>
	/// Reset to false in Start; nothing in this class reads it.
	/// </summary>
	public bool IsGod { get; set; }

	/// <summary>
	/// Battle clock in seconds; UpdateTime advances it only while a battle is running, and
	/// GetPlayTime converts it to a TimeSpan.
	/// </summary>
	public float m_fPlayTime { get; set; }	

	/// <summary>
	/// Seconds left in the skill monopoly window, counted in unscaled time; any positive value
	/// makes IsTurnQueueAction report true.
	/// </summary>
	protected float				m_MonopolyTime;
	/// <summary>
	/// Players that got a zero-time updater when a monopoly started; ClearMonopolyTime stops their
	/// updaters and empties the list.
	/// </summary>
	public List<NPlayer>		m_MonopolyPlayerList;
	/// <summary>
	/// Other objects put on zero-time update for the monopoly; they are cleared together with the
	/// players.
	/// </summary>
	public List<NZeroTimeUpdater> m_MonopolyObjList;

	/// <summary>
	/// Wait set by OnNotify_OnSkill, equal to the cutscene length plus 0.1 for an ultimate or 0.5
	/// for other skills, and counted down in game time in ProcGame.
	/// </summary>
	protected float				m_SkillWaitTime = 0.0f;
	/// <summary>
	/// Set while a user skill plays during IntroWave; when it reaches zero in ProcGame, the deck
	/// moves to its battle spot.
	/// </summary>
	protected float				m_IntroWaitTime = 0.0f;
	/// <summary>
	/// Length of the time-scale boost added when an ultimate cutscene is auto-skipped; when it runs
	/// out, ProcGame restores the option's acceleration.
	/// </summary>
	protected float				m_HiperAccelerationTime = 0.0f;

	/// <summary>
	/// State of the darkening fade that SetFadeScene starts and that Update_FadeScene and
	/// RecoverFadeScene advance.
	/// </summary>
	private NFadeSceneData m_FadeSceneData = new NFadeSceneData();
	/// <summary>
	/// State of the ramp started by StartTimeScale and advanced by Update_GameTimeScaleData.
	/// </summary>
	private NGameTimeScaleData m_GameTimeScaleData = new NGameTimeScaleData();

	/// <summary>
	/// Kill tally keyed by card index; KillCounter fills it and both GetKillCount overloads sum it.
	/// </summary>
	public Dictionary<uint, KillInfo> m_kill_counter = new Dictionary<uint, KillInfo>();

	/// <summary>
	/// When this is None, SetMainMusic may keep the current music for a wave cutscene that recovers
	/// its own BGM; any other value always lets the base class set the music.
	/// </summary>
	public enum NSkipCutScene
	{
		None = 0,
		ResumeGame,
		SkipCutScene,
	}
	protected NSkipCutScene m_SkipCutScene = NSkipCutScene.None;

	protected bool m_SkipWaveSpawn = false;

	/// <summary>
	/// Computed once in Start by GetWaveClearCutScene and exposed read-only.
	/// </summary>
	protected bool m_ExistWaveClearCutScene = false;

	/// <summary>
	/// Tracks the last value passed to ShowStageProb; Start sets it to true.
	/// </summary>
	private bool m_ShowStageProb = false;
	public bool IsFadeScene() {
		return m_FadeSceneData.m_Active;
	}

	public float MonopolyTime
	{
		get { return m_MonopolyTime; }
	}

	public float SkillWaitTime
	{
		get { return m_SkillWaitTime; }
		set { m_SkillWaitTime = value; }
	}

	public float IntroWaitTime
	{
		get { return m_IntroWaitTime; }
	}
	public float HiperAccelerationTime
	{
		get { return m_HiperAccelerationTime; }
		set { m_HiperAccelerationTime = value; }
	}
	public NSkipCutScene SkipCutScene
	{
		get { return m_SkipCutScene; }
		set { m_SkipCutScene = value; }
	}

	public bool SkipWaveSpawn
	{
		get { return m_SkipWaveSpawn; }
		set { m_SkipWaveSpawn = value; }
	}
	public bool ExistWaveClearCutScene
	{
		get { return m_ExistWaveClearCutScene; }
	}
	public bool IsShowStageProb()
	{
		return m_ShowStageProb;
	}

	[HideInInspector]
	public int m_SkillPresentLeftCnt = 0;
	[HideInInspector]
	public int m_SkillPresentRightCnt = 0;


	/// <summary>
	/// The chat notice is shown only during BattleBegin, BattleEnd and SpawnTroop; every other
	/// state hides it.
	/// </summary>
	public override bool IsChatNoticeView
	{
		get
		{
			switch ( m_GameState )
			{
				case NGameState.NGameState_BattleBegin:
				case NGameState.NGameState_BattleEnd:
				case NGameState.NGameState_SpawnTroop:
					return true;
				default: break;
			}

			return false;
		}
	}

	///////////////////////////
	//  Mono Functions ...
	//
	override protected void Awake()
	{
		base.Awake();

		// Registers the singleton before any Start runs, so other components can reach it from
		// their own Start; the kill tally and the clock start empty for each scene.
		sm_GameManager = this;

		m_kill_counter.Clear();

		m_fPlayTime = 0f;
	}

	override protected void Start()
	{
		base.Start();		
		// A GameView match opens no loading-block GUI; every other mode opens one with empty text.
		if ( GetGameMode() != NGameMode.GameView ) 
		{
			NLoadingBlockGui.OpenLoadingBlockGui(string.Empty, 0);
		}

		IsGod = false;

		// The continue counter starts at 1 on every scene load.
		m_GameContinue = 1;
		if ( NCheatManager.sm_Instance != null ) NCheatManager.sm_Instance.RerunToggleCommand();

		SetCurrentStage(NSceneStage.SceneStage_Game);

		// Gives every child renderer of the stage props the scene rim colour, but only where the
		// material exposes _RimColor; other materials are left untouched.
		if ( m_StageProb != null )
		{
			Renderer[] renderers = m_StageProb.GetComponentsInChildren<Renderer>();
			foreach ( Renderer renderer in renderers ) 
			{
				if ( renderer == null ) continue;

				if ( renderer.material != null && renderer.material.HasProperty("_RimColor") )
				{
					renderer.material.SetColor("_RimColor", m_SceneRimColor);
				}
			}
		}

		m_ShowStageProb = true;

		// Copies the saved acceleration and auto-skill settings into the option object, then
		// applies that acceleration as the session time scale.
		if ( NGameOption.sm_Instance != null ) 
		{
			NGameOption.sm_Instance.Acceleration = NConfigManager.GameAcceleration;
			NGameOption.sm_Instance.AutoSkill    = NConfigManager.GameAuto;	
			NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
		}

		// 로비에서 컷신보고 들어왔을때 처리..
		if ( NStageInstance.sm_Instance != null ) 
		{
			// An entry from a start or clear cutscene goes straight to the CutScene state;
			// otherwise a non-None state set in the inspector is replayed through SetGameState, so
			// its handler and notifications run.
			if ( NStageInstance.sm_Instance.TryGameData.m_TryGameState == NTryGameData.NTryGameState.TryGameState_StartCutScene || NStageInstance.sm_Instance.TryGameData.m_TryGameState == NTryGameData.NTryGameState.TryGameState_ClearCutScene )
			{
				SetGameState(NGameState.NGameState_CutScene);
			}
			else
			{
				if ( m_GameState != NGameState.NGameState_None )
				{
					SetGameState(m_GameState);
				}
			}
		}
		else
		{
			if ( m_GameState != NGameState.NGameState_None )
			{
				SetGameState(m_GameState);
			}
		}	

		// Decided once here, from the stage data and the deck as they stand at Start.
		m_ExistWaveClearCutScene = GetWaveClearCutScene();		
	}

	override public void SetMainMusic()
	{
		// With no skip requested, a wave cutscene flagged m_RecoverBgm keeps its own music, so the
		// method returns without calling the base.
		if ( m_SkipCutScene == NSkipCutScene.None )
		{		
			NCutSceneData cutScene = GetWaveCutScene();
			if ( cutScene != null && cutScene.m_RecoverBgm ) 
			{
				return;
			}
		}

		base.SetMainMusic();
	}

	public void AddSkillPresent(int add, NTeamFlag teamFlag)
	{
		// Any team other than User counts toward the right-hand total.
		if ( teamFlag == NTeamFlag.User )
		{
			m_SkillPresentLeftCnt += add;
		}
		else
		{
			m_SkillPresentRightCnt += add;
		}
	}

	/// <summary>
	/// Returns the cutscene tied to the current wave index, or null when there is no stage data,
	/// the index is past the wave list, the wave has no cutscene, story is off, or a card group is
	/// missing from the deck.
	/// </summary>
	protected NCutSceneData GetWaveCutScene()
	{
		if ( NStageInstance.sm_Instance == null ) return null;

		NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if ( stageData != null && NEnemyManager.sm_Instance.m_WaveIndex < stageData.m_SpawnWaveTroopList.Count && stageData.m_SpawnWaveTroopList[NEnemyManager.sm_Instance.m_WaveIndex].m_WaveCutSceneData != null )
		{
			bool existCard = true;
			if ( NStageInstance.sm_Instance != null ) existCard = NStageInstance.sm_Instance.TryGameData.m_ShowStory;
			NCutSceneData cutSceneData = stageData.m_SpawnWaveTroopList[NEnemyManager.sm_Instance.m_WaveIndex].m_WaveCutSceneData;
			if ( cutSceneData.m_CardGroupList != null && cutSceneData.m_CardGroupList.Length > 0 )
			{
				foreach ( int cardGroup in cutSceneData.m_CardGroupList )
				{
					// Group 0 means no requirement. For a list {0, 12}, only group 12 must have a
					// deck player.
					if ( cardGroup == 0 ) continue;
					if ( NDeckManager.sm_Instance.FindPlayerByCardGroup(cardGroup) == null )
					{
						existCard = false;
						break;
					}
				}
			}

			existCard = existCard && NStageInstance.sm_Instance.TryGameData.m_ShowStory;

			if ( existCard ) return cutSceneData;
		}

		return null;
	}

	public virtual void ProcQueue() {}

	protected virtual void ProcGame()
	{
		bool isPlaying = IsUltimatePlaying();

		// The monopoly clock runs in unscaled time, so the slowed time scale during a monopoly
		// does not stretch it.
		if ( m_MonopolyTime > 0 )
		{
			bool counter = true;

			// While the pause dialog exists, the clock holds, but the end check below still runs.
			if ( NGamePauseDlg.sm_Instance != null ) counter = false;

			if ( counter )
			{
				m_MonopolyTime -= NUtil.UnscaledDeltaTime();	
			}

			// An ultimate starting ends the monopoly at once, even with time left.
			if ( m_MonopolyTime <= 0 || isPlaying )
			{
				ClearMonopolyTime();
			}
		}

		// Counted in game time, so acceleration shortens it; it is clamped at zero.
		if ( m_SkillWaitTime > 0.0f )
		{
			m_SkillWaitTime -= NUtil.GameDeltaTime();
			if ( m_SkillWaitTime <= 0.0f ) m_SkillWaitTime = 0.0f;
		}

		// Counted in game time. When it drops below zero, the time scale returns to the option's
		// acceleration, which removes the boost that OnNotify_OnSkill added.
		if ( m_HiperAccelerationTime > 0.0f )
		{
			m_HiperAccelerationTime -= NUtil.GameDeltaTime();
			if ( m_HiperAccelerationTime < 0.0f ) 
			{
				m_HiperAccelerationTime = 0.0f;
				NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
			}
		}

		if ( m_IntroWaitTime > 0.0f )
		{
			m_IntroWaitTime -= NUtil.GameDeltaTime();
			if ( m_IntroWaitTime <= 0.0f ) 
			{
				m_IntroWaitTime = 0.0f;
				// The deck advances only if the state is still IntroWave when the wait ends; the
				// timer is zeroed either way.
				if ( m_GameState == NGameState.NGameState_IntroWave && NDeckManager.sm_Instance != null ) 
				{
					NDeckManager.sm_Instance.DeckPlayerMoveToBattleSpot(NTeamFlag.User, NEnemyManager.sm_Instance.m_WaveIndex, false);
				}
			}
		}

		// These three run every frame; each returns early or does nothing while its own data is
		// idle or the battle is not running.
		Update_FadeScene();

		Update_GameTimeScaleData();

		Update_IntersectHero();
	}

	/// <summary>
	/// With acceleration on, the monopoly scale gets the same offset that acceleration adds above
	/// the default, so an accelerated game stays faster during the monopoly too.
	/// </summary>
	public void SetMonopolyTimeScale(bool updateTime)
	{
		if ( NGameOption.sm_Instance != null && NGameOption.sm_Instance.Acceleration )
		{
			float acce = NConstantsCS.GameSetting.Acceleration - NConstantsCS.GameSetting.DefAcceleration;
			NSession.TimeScale = NConstantsCS.GameSetting.MonopolyTimeScale + acce;

			// Shortens the window by the same offset as a fraction. For an offset of 0.5, a 2 s
			// window becomes 2 − 1 = 1 s. The clamp keeps a negative offset from lengthening it
			// and an offset of 1 or more from making it negative.
			if ( updateTime ) m_MonopolyTime = Mathf.Clamp(m_MonopolyTime - (m_MonopolyTime*acce), 0.0f, m_MonopolyTime);
		}
		else
		{
			NSession.TimeScale = NConstantsCS.GameSetting.MonopolyTimeScale;
		}
	}

	/// <summary>
	/// Ends the monopoly: zeroes the timer, restores the time scale, and takes every listed player
	/// and object off zero-time update.
	/// </summary>
	public void ClearMonopolyTime()
	{
		m_MonopolyTime = 0.0f;

		bool isOpenTactical = false;
		// While the tactical system is open, the time scale is left as it is; only the timer and
		// the lists are reset.
		if ( NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem() )
		{
			isOpenTactical = true;
		}		

		if ( isOpenTactical == false )
		{
			if ( NGameOption.sm_Instance != null )
			{
				NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
			}
			else
			{
				NSession.TimeScale = 1.0f;
			}
		}

		// Null entries are skipped, and both lists end empty whatever they held.
		foreach( NPlayer player in m_MonopolyPlayerList )
		{
			if ( player != null )
				player.ClearZeroTimeUpdater();
		}
		m_MonopolyPlayerList.Clear();

		foreach( NZeroTimeUpdater obj in m_MonopolyObjList )
		{
			if ( obj != null )
				obj.ClearZeroTimeUpdater();
		}
		m_MonopolyObjList.Clear();
	}

	override protected void Update()
	{
		base.Update();

		// The timers and fades advance before the battle clock in each frame.
		ProcGame();

		UpdateTime();
	}

	override protected void OnDestroy()
	{
		base.OnDestroy();

		sm_GameManager = null;

		// Resets the global time scale, so a slowed or accelerated battle does not carry over to
		// the next scene.
		NSession.TimeScale = 1.0f;
	}

	/// <summary>
	/// Advances the battle clock and applies each mode's time limit. The clock runs only during
	/// BattleBegin with no pause, no ultimate and no tactical screen open.
	/// </summary>
	protected virtual void UpdateTime()
	{
		// Depends on the enum order: GameOver and every state declared after it stop the clock.
		if ( (int)m_GameState >= (int)NGameState.NGameState_GameOver ) return;
		if ( NGameOption.sm_Instance != null && NGameOption.sm_Instance.GamePause ) return;		
		if ( m_GameState != NGameState.NGameState_BattleBegin ) return;

		if ( IsUltimatePlaying() ) return; // 이조건이 사용되지 않을 것으로 생각되지만 인게임 연출을 위해.. 유지.

		if ( NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem() ) return;

		////////////////////
		//
		m_fPlayTime += NUtil.GameDeltaTime();

		// The GUI clock is refreshed on every frame the clock moves.
		if ( NSceneGameRootGui.sm_Instance != null )
		{
			NSceneGameRootGui.sm_Instance.SetTime(m_fPlayTime);
		}

		// Limits compare whole seconds. With a 60 s limit, 59.9 s floors to 59 and does not
		// trigger; 60.0 s does.
		switch ( GetGameMode() )
		{
			case NGameMode.Adventure:
				// Adventure and Raid force the deck toward its next wave once the limit is
				// reached, and only while the deck manager reports ProcEnable. Adventure also
				// shows a time-over message.
				if ( Mathf.FloorToInt(m_fPlayTime) >= NConstantsCS.AdventureDefine.NADVENTURE_LIMIT_TIME &&
					NDeckManager.sm_Instance.ProcEnable == true )
				{
					NDeckManager.sm_Instance.ForcePrepairNextWave();
					NOkMessageBox.OpenMessageBox(NUtil.Localize("알림"),NUtil.Localize("제한 시간 초과."), null, string.Empty);
				}
				break;
			case NGameMode.Raid:
				if ( Mathf.FloorToInt(m_fPlayTime) >= NConstantsCS.Raid.RAID_GAME_LIMIT_TIME &&
					NDeckManager.sm_Instance.ProcEnable == true )
				{
					NDeckManager.sm_Instance.ForcePrepairNextWave();
				}
				break;
			case NGameMode.Challenge:
				// The Challenge limit has no ProcEnable gate on the check itself; the side with
				// less total HP is pushed to its next wave.
				if ( Mathf.FloorToInt(m_fPlayTime) >= NConstantsCS.Pvp.PVP_GAME_LIMIT_TIME )
				{
					int friend_total_hp = 0;
					int enemy_total_hp = 0;

					if( NDeckManager.sm_Instance )
					{
						friend_total_hp = NDeckManager.sm_Instance.GetTotalHp();
					}	
					if( NEnemyManager.sm_Instance )
					{
						enemy_total_hp = NEnemyManager.sm_Instance.GetTotalHp();
					}
					// A tie counts as a win for the user side: at 500 HP each, the enemy manager
					// is forced forward.
					if( friend_total_hp >= enemy_total_hp )
					{
						//적패배
						if( NEnemyManager.sm_Instance.ProcEnable == true )
						{
							NEnemyManager.sm_Instance.ForcePrepairNextWave();
						}
					}
					else
					{
						//아군패배
						if( NDeckManager.sm_Instance.ProcEnable == true )
						{
							NDeckManager.sm_Instance.ForcePrepairNextWave();
						}
					}
				}
				break;
		}
	}

	/// <summary>
	/// Called once loading ends; it starts the match by entering GameBegin.
	/// </summary>
	virtual public void OnLoadingComplete()
	{
		SetGameState(NGameState.NGameState_GameBegin);
	}

	public void ChangePreStage()
	{
		// While a screen fade is in progress, this returns without popping the scene stack, so a
		// second request during the fade changes nothing.
		if ( IsScreenFadePresent() )
			return;

		ChangeSceneNotify(NSession.sm_Session.PopSceneStage());
	}

	public void ChangeToLobby()
	{
		ChangeSceneNotify(NSceneStage.SceneStage_Lobby);
	}

	public void ChangeToDailyDungeon()
	{
		ChangeSceneNotify(NSceneStage.SceneStage_Daily);
	}

	/// <summary>
	/// 게임 정상종료 처리.
	/// </summary>
	virtual public void OnGameExitGame()
	{
		ClearBuffInst();    	
	}   

	virtual public void ChangeToNext(bool clear)
	{

	}

	/// <summary>
	/// Without a stage instance or stage data, the mode is None, which GetSceneStage maps to the
	/// lobby and GetWealthByMode maps to WealthType.None.
	/// </summary>
	public NGameMode GetGameMode()
	{
		if ( NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null )
		{
			return NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode;
		}
		return NGameMode.None;
	}

	/// <summary>
	/// Maps the game mode to the scene stage it returns to. Several modes share a stage, and None
	/// or any mode not listed falls back to the lobby.
	/// </summary>
	public NSceneStage GetSceneStage()
	{
		NSceneStage sceneStage = NSceneStage.SceneStage_None;

		switch ( GetGameMode() )
		{
			case NGameMode.Adventure:
			case NGameMode.CrystalDungeon:
			sceneStage = NSceneStage.SceneStage_Aventure;
			break;
			case NGameMode.Raid:
			sceneStage = NSceneStage.SceneStage_Raid;
			break;
			case NGameMode.DailyDungeon:
			sceneStage = NSceneStage.SceneStage_Daily;
			break;
			case NGameMode.Challenge:
			case NGameMode.PvPFriend:
			sceneStage = NSceneStage.SceneStage_Challenge;
			break;
			case NGameMode.GuildWar:
			sceneStage = NSceneStage.SceneStage_Guild;
			break;
			case NGameMode.Infinity:
			case NGameMode.Dragon:
			sceneStage = NSceneStage.SceneStage_InfiniteSelect;
			break;
			case NGameMode.Story:
			sceneStage = NSceneStage.SceneStage_Story;
			break;
			default:
			sceneStage = NSceneStage.SceneStage_Lobby;
			break;
		}

		return sceneStage;
	}

	/// <summary>
	/// Gets the wealth by mode.
	/// </summary>
	/// <returns>The wealth by mode.</returns>
	public WealthType GetWealthByMode()
	{
		// The currency tied to each mode; Adventure, CrystalDungeon, Quest and Story share
		// Crystal, and modes not listed give None.
		switch ( GetGameMode() )
		{
			case NGameMode.Adventure:
			case NGameMode.CrystalDungeon:
			case NGameMode.Quest:
			case NGameMode.Story:
				return WealthType.Crystal;
			case NGameMode.Challenge:
				return WealthType.Dagger;
			case NGameMode.Invade:
				return WealthType.Flag;
			case NGameMode.Infinity:
			case NGameMode.Dragon:
				return WealthType.LightKey;
			case NGameMode.DeathTemple:
				return WealthType.Skull;
			case NGameMode.RoadTrial:
				return WealthType.RedKey;
			default:
				return WealthType.None;
		}
	}

	/// <summary>
	/// Returns 0 when no stage is loaded, so callers cannot tell that case apart from a real stage
	/// with index 0.
	/// </summary>
	public int GetStageIndex()
	{
		if ( NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null )
		{
			return (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
		}
		return 0;
	}

	/// <summary>
	/// StopSync, StopNave and DestroyDeckGauge each apply the same call to both sides, skipping any
	/// side whose manager does not exist.
	/// </summary>
	public void StopSync()
	{
		if ( NDeckManager.sm_Instance != null )
		{
			NDeckManager.sm_Instance.StopSync();
		}

		if (  NEnemyManager.sm_Instance != null )
		{
			NEnemyManager.sm_Instance.StopSync();
		}
	}

	public void StopNave()
	{
		if ( NDeckManager.sm_Instance != null )
		{
			NDeckManager.sm_Instance.StopNave();
		}

		if (  NEnemyManager.sm_Instance != null )
		{
			NEnemyManager.sm_Instance.StopNave();
		}
	}

	public void DestroyDeckGauge()
	{
		if ( NDeckManager.sm_Instance != null )
		{
			NDeckManager.sm_Instance.DestroyDeckGauge();
		}
		if (  NEnemyManager.sm_Instance != null )
		{
			NEnemyManager.sm_Instance.DestroyDeckGauge();
		}
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so acceleration shortens the delay; a zero or negative
	/// wait changes the state in the same frame.
	/// </summary>
	public IEnumerator SetGameStateCo(NGameState gameState, float waitTime)
	{				
		if ( waitTime > 0.0f )
			yield return new WaitForSeconds(waitTime);

		SetGameState(gameState);

		yield return null;
	}

	/// <summary>
	/// Runs one phase change. Because the field is stored first, each handler and listener sees the
	/// new state through GetGameState.
	/// </summary>
	public void SetGameState(NGameState gameState)
	{
		// States with no case here, None among them, are only stored and broadcast.
		m_GameState = gameState;

		switch ( m_GameState )
		{
			case NGameState.NGameState_GameBegin:			OnGameState_GameBegin(); 			break;
			case NGameState.NGameState_IntroStage:			OnGameState_IntroStage(); 			break;
			case NGameState.NGameState_IntroWave:			OnGameState_IntroWave(); 			break;		
			case NGameState.NGameState_WaveCutScene:		OnGameState_WaveCutScene(); 		break;
			case NGameState.NGameState_WaveClearCutScene:	OnGameState_WaveClearCutScene(); 	break;
			case NGameState.NGameState_CutScene:			OnGameState_CutScene(); 			break;	

			case NGameState.NGameState_BattleBegin:			OnGameState_BattleBegin(); 			break;
			case NGameState.NGameState_BattleEnd:			OnGameState_BattleEnd(); 			break;
			case NGameState.NGameState_SpawnTroop:			OnGameState_SpawnTroop(); 			break;

			case NGameState.NGameState_GameClear:			OnGameState_GameClear(); 			break;
			case NGameState.NGameState_GameItemReward:		OnGameState_GameItemReward(); 		break;
			case NGameState.NGameState_GameReward:			OnGameState_GameReward(); 			break;			
			case NGameState.NGameState_GameOverWait:		OnGameState_GameOverWait(); 		break;
			case NGameState.NGameState_GameOver:			OnGameState_GameOver(); 			break;
			case NGameState.NGameState_WaitFor:				OnGameState_WaitFor(); 				break;
			case NGameState.NGameState_GameFail:			OnGameState_GameFail(); 			break;
			case NGameState.NGameState_GameEnd:				OnGameState_GameEnd(); 				break;
		}

		// The GUI is told after the handler, so it sees whatever the handler has already changed.
		if ( NSceneGameRootGui.sm_Instance != null )
		{
			NSceneGameRootGui.sm_Instance.OnNotify_GameState(m_GameState);
		}

		// During IntroWave, neither side gets the emotion reaction.
		if ( m_GameState != NGameState.NGameState_IntroWave )
		{
			if ( NDeckManager.sm_Instance != null )
			{
				NDeckManager.sm_Instance.OnEmotion_GameState(m_GameState);
			}
			if ( NEnemyManager.sm_Instance != null )
			{
				NEnemyManager.sm_Instance.OnEmotion_GameState(m_GameState);
			}
		}
	}

	public NGameState GetGameState() { return m_GameState; }

	virtual public void OnGameState_GameBegin()
	{
		// Each manager is reset before ApplyGameStart and before the anti-cheat clock is reset
		// from server time; the pause flag is then cleared.
		if ( NDeckManager.sm_Instance )
			NDeckManager.sm_Instance.Init ();
		if ( NEnemyManager.sm_Instance )
			NEnemyManager.sm_Instance.Init ();
		if ( NStageInstance.sm_Instance)
			NStageInstance.sm_Instance.ApplyGameStart ();

		// The anti-cheat timer starts from server time here, and OnGameState_GameClear checks
		// against it once.
		if( NAntiCheaterManager.sm_Instance != null && NSession.sm_Session != null ) {
			NAntiCheaterManager.sm_Instance.ResetProcTime (NSession.sm_Session.GetServerTimeNow());
		}

		if ( NGameOption.sm_Instance )
		{
			NGameOption.sm_Instance.GamePause = false;
		}

	}

	virtual public void OnGameState_IntroStage()
	{

	}

	virtual public void OnGameState_WaveCutScene()
	{

	}
	virtual public void OnGameState_WaveClearCutScene()
	{

	}
	virtual public void OnGameState_CutScene()
	{
	}

	virtual public void OnGameState_IntroWave()
	{
		// Clears all queued, reserved and in-progress skill work from the previous wave before the
		// props and both sides are shown with colliders on.
		ClearTurnQueue();
		CancelSkill();
		ClearPlayerSkillReserve();
		ClearUltimate();

		ShowStageProb(true);

		if ( NDeckManager.sm_Instance )
		{
			NDeckManager.sm_Instance.ShowPlayerModel(true, null);
			NDeckManager.sm_Instance.SetCollider(true);
		}

		if ( NEnemyManager.sm_Instance )
		{
			NEnemyManager.sm_Instance.ShowPlayerModel(true, null);
			NEnemyManager.sm_Instance.SetCollider(true);
		}
	}

	virtual public void OnGameState_BattleBegin()
	{	
		// Both sides reset their wave state first; the enemy side then takes this wave's purpose
		// value from the stage's troop list.
		if ( NDeckManager.sm_Instance != null )
		{
			NDeckManager.sm_Instance.InitWave();
		}

		if ( NEnemyManager.sm_Instance != null )
		{
			NEnemyManager.sm_Instance.InitWave();

			NSpawnTroopData spawnTroopData = null;
			NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
			int waveIndex = NEnemyManager.sm_Instance.m_WaveIndex;

			// 죽음의 신전은 로딩 전에 웨이브 인덱스를 늘리므로 체크별도
			if( stageData != null && stageData.m_GameMode == NGameMode.DeathTemple )
			{
				waveIndex = 0;
			}

			// An index past the troop list, or missing stage data, leaves m_PurposeValue as it
			// was.
			if ( stageData != null && waveIndex < stageData.m_SpawnWaveTroopList.Count )
			{
				spawnTroopData = stageData.m_SpawnWaveTroopList[ waveIndex ];
			}

			if (  spawnTroopData != null )
			{
				NEnemyManager.sm_Instance.m_PurposeValue = spawnTroopData.m_PurposeValue;
			}
		}
	}

	virtual public void OnGameState_BattleEnd()
	{
		// Expired buffs go first; then ClearBuffInst runs with exceptClearable set to true, and
		// then ultimates are cleared.
		ClearExpireBuffInst();
		ClearBuffInst(true);
		ClearUltimate();
	}

	virtual public void OnGameState_SpawnTroop()
	{
	}

	virtual public void OnGameState_GameClear()
	{
		if ( NDeckManager.sm_Instance != null )
		{
			NDeckManager.sm_Instance.SetObjActivePlayer(true, null);
		}

		// After a clear, all skill activity is stopped, the AI is locked, and every buff is
		// removed before both sides are shown again.
		ClearTurnQueue();
		CancelSkill();
		ClearPlayerSkillReserve();
		ClearAiAndUltimate(true);
		ClearBuffInst();

		ShowStageProb(true);

		if ( NDeckManager.sm_Instance )
		{
			NDeckManager.sm_Instance.ShowPlayerModel(true, null);
			NDeckManager.sm_Instance.SetCollider(true);
		}

		if ( NEnemyManager.sm_Instance )
		{
			NEnemyManager.sm_Instance.ShowPlayerModel(true, null);
			NEnemyManager.sm_Instance.SetCollider(true);
		}

		// The gauges are destroyed before the battle GUI groups are hidden.
		DestroyDeckGauge();

		// 3에서는 Gui를 끌건지 결정.
		if( NSceneGameRootGui.sm_Instance != null )
		{
			NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(false);
			NSceneGameRootGui.sm_Instance.ShowGameDragTacticalGroup(false);
		}

		// 3에서는 스피드핵 체크 기획의도대로 동작하게함. 한번만 체크.
		if( NAntiCheaterManager.sm_Instance != null && NSession.sm_Session )
		{
			NAntiCheaterManager.sm_Instance.CheckSpeedHack(NSession.sm_Session.GetServerTimeNow());
		}

	}
	virtual public void OnGameState_GameItemReward()
	{
	}

	virtual public void OnGameState_GameReward()
	{

	}
	virtual public void OnGameState_GameOverWait()
	{

	}

	/// <summary>
	/// On game over, the deck players are made active and the stage props shown again, but no skill
	/// or buff state is cleared here.
	/// </summary>
	virtual public void OnGameState_GameOver()
	{
		if ( NDeckManager.sm_Instance != null )
		{
			NDeckManager.sm_Instance.SetObjActivePlayer(true, null);
		}
		ShowStageProb(true);
	}

	virtual public void OnGameState_WaitFor()
	{

	}
	virtual public void OnGameState_GameFail()
	{

	}

	virtual public void OnGameState_GameEnd()
	{

	}

	//--
	public IEnumerator SetGameGuiCo(float waitTime, string guiPath)
	{		
		if ( waitTime > 0.0f )
			yield return new WaitForSeconds(waitTime);

		SetGameGui(guiPath);

		yield return null;
	}

	public IEnumerator SetGameGuiCo(float waitTime, GameObject guiRes)
	{		
		if ( waitTime > 0.0f )
			yield return new WaitForSeconds(waitTime);

		SetGameGui(guiRes);

		yield return null;
	}

	public void SetGameGui(string guiResPath)
	{
		// A null or empty path does nothing, and a failed load is dropped without a log.
		if ( string.IsNullOrEmpty(guiResPath) ) return;

		GameObject guiRes = AssetLoader.LoadAsset<GameObject>(guiResPath, true, GameLoad.CachingType.Mortality_LoadStep);

		if ( guiRes != null ) SetGameGui(guiRes);
	}

	/// <summary>
	/// AddGameGui and SetGameGui only forward to the root GUI; without one, they log and do
	/// nothing.
	/// </summary>
	public void AddGameGui(GameObject guiRes)
	{
		if (NSceneGameRootGui.sm_Instance != null)
		{
			NSceneGameRootGui.sm_Instance.AddGameGui (guiRes);
		}
		else
		{
			Debug.Log("NGameManager::AddGameGui::NSceneGameRootGui cant find.");
		}
	}

	public void SetGameGui(GameObject guiRes)
	{
		if ( NSceneGameRootGui.sm_Instance != null )
		{
			NSceneGameRootGui.sm_Instance.SetGameGui(guiRes);
		}
		else
		{
			Debug.Log("NGameManager::SetGameGui::NSceneGameRootGui cant find.");
		}
	}

	/// <summary>
	/// Empty defaults; derived managers that keep a turn queue override these.
	/// </summary>
	virtual public void ClearTurnQueue(NPlayer nPlayer) {}
	virtual public void ClearTurnQueue() {}
	virtual public void AddTurnQueue(NPlayer queuePlayer, NSkillData skillData) {
		Debug.Log("AddTurnQueue::should be inherity");
	}

	/////////////////////////
	//
	private GameObject GetStageProb()
	{
		return m_StageProb;
	}

	private GameObject GetSpawnRoot()
	{
		if ( NCineConfig.sm_Instance != null ) return NCineConfig.sm_Instance.m_SpawnRoot;

		return null;
	}

	private GameObject GetOutSpawnRoot()
	{
		if ( NCineConfig.sm_Instance != null ) return NCineConfig.sm_Instance.m_OutSpawnRoot;

		return null;
	}

	/// <summary>
	/// Shows or hides the stage props and the spawn root together, and swaps the skybox out while
	/// they are hidden.
	/// </summary>
	public void ShowStageProb(bool show)
	{
		m_ShowStageProb = show;
		GameObject stageProb = GetStageProb();
		if ( stageProb != null )
		{
			stageProb.gameObject.SetActive(show);
		}

		GameObject spawnRoot = GetSpawnRoot();
		if ( spawnRoot != null ) spawnRoot.gameObject.SetActive(show);

		// Showing restores the skybox only if one was saved earlier; otherwise the current skybox
		// stays.
		if ( show )
		{
			if ( m_BackupSkyMtrl != null ) RenderSettings.skybox = m_BackupSkyMtrl;
		}
		else 
		{
			// The backup is overwritten only when a skybox is set, so hiding twice keeps the first
			// backup instead of saving null.
			if ( RenderSettings.skybox != null ) m_BackupSkyMtrl = RenderSettings.skybox;
			RenderSettings.skybox = null;
		}
	}

	/// <summary>
	/// Shows a floating number over nPlayer for damage or healing. A hit that lands soon after an
	/// earlier hit of the same kind merges into that popup instead of making a new one.
	/// </summary>
	public void AddVitalDeal(NPlayer attPlayer, NVitalDealType vitalDealType, NPlayer nPlayer, int dealValue)
	{
		// A zero amount, no UI camera, a missing target or a hidden battle GUI shows nothing.
		if ( m_UiCam == null || nPlayer == null || dealValue == 0 ) return;
		if ( NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.ShowGameGui == false ) return;

		// From GameOverWait on, in enum order, no numbers are shown.
		if ( (int)m_GameState >= (int)NGameState.NGameState_GameOverWait ) return;

		if ( m_UiCam != null )
		{
			for ( int i = 0; i < m_UiCam.transform.childCount; ++i )
			{
				NGameDamageGui gameDamageGui = m_UiCam.transform.GetChild(i).GetComponent<NGameDamageGui>();
				
				// A popup on the same object with the same type whose ProcTime is at most 0.15
				// absorbs the new value; two 100-point hits in quick succession show as one 200.
				if ( gameDamageGui != null && gameDamageGui.ProcTime <= 0.15f && gameDamageGui.VitalDealType == vitalDealType &&
					 gameDamageGui.m_AttachObj == nPlayer.gameObject )
				{
					gameDamageGui.Damage += dealValue;
					return;
				}
			}
		}

		GameObject resObj = null;

		// The prefab is chosen from the type as passed in, before the attribute remap below.
		switch ( vitalDealType ) // 스피드가 중요함..
		{
		default:								resObj = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NVitalNorDamagePreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);	break;
		case NVitalDealType.ApDamage:			resObj = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NVitalApDamagePreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);	break;
		case NVitalDealType.CriticalDamage:		resObj = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NVitalCriDamagePreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);	break;
		case NVitalDealType.Recover:			resObj = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NVitalRecoverPreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);	break;
		}

		if ( attPlayer != null && attPlayer.CardInst != null )
		{
			if ( vitalDealType == NVitalDealType.AdDamage )
			{
				// For an attacker with a card, AdDamage is replaced by the enum value two above
				// the attacker's Attribute, so the colour switch below and the stored popup type
				// use that elemental value.
				vitalDealType = (NVitalDealType)((int)attPlayer.Attribute + 2);
			}
		}
		
		Color colorType = Color.white;
		switch ( vitalDealType ) // 스피드가 중요함..
		{
			// Any type without a case of its own is orange when the target is on the user team and
			// white otherwise.
			default:								if ( nPlayer.GetTeamFlag() == NTeamFlag.User )	colorType =	new Color(1.0f, 0.5f, 0.0f, 1.0f);
													else																			colorType =	Color.white;			break;

			case NVitalDealType.ApDamage:			colorType =	new Color(0.8f, 1.0f, 1.0f, 1.0f);	break;
			case NVitalDealType.FireDamage:			colorType =	new Color(1.0f, 0.0f, 0.0f, 1.0f);	break;
			case NVitalDealType.WaterDamage:		colorType =	new Color(0.0f, 1.0f, 1.0f, 1.0f);	break;
			case NVitalDealType.WindDamage:			colorType = new Color(0.0f, 1.0f, 0.8f, 1.0f);	break;
			case NVitalDealType.EarthDamage:		colorType = new Color(1.0f, 0.5f, 0.0f, 1.0f);	break;
			case NVitalDealType.DarkDamage:			colorType = new Color(0.8f, 0.0f, 1.0f, 1.0f);	break;
			case NVitalDealType.LightDamage:		colorType = new Color(1.0f, 0.8f, 0.5f, 1.0f);	break;
			case NVitalDealType.SuperDamage:		colorType = new Color(0.8f, 0.8f, 0.8f, 1.0f);	break;
			case NVitalDealType.CriticalDamage:		colorType = new Color(1.0f, 0.5f, 0.0f, 1.0f);		break;
			case NVitalDealType.Recover:			colorType = new Color(0.38f, 0.86f, 0.0f, 1.0f);		break;
		}

		if ( resObj != null )
		{
			GameObject obj = NGuiBase.AddChild(m_UiCam.gameObject, resObj, false);

			NGameDamageGui gameDamageGui = obj.GetComponent<NGameDamageGui>();
			if ( gameDamageGui != null )
			{
				gameDamageGui.Damage = dealValue;
				gameDamageGui.VitalDealType = vitalDealType;
				if ( gameDamageGui.m_TxDamage != null ) gameDamageGui.m_TxDamage.color = colorType;

				gameDamageGui.m_AttachObj = nPlayer.gameObject;
			}

			// Counts the other popups already on this target and raises the new one by 0.2 for
			// each; with two on screen, the offset grows by 0.4.
			int flyIndex = 0;
			if ( m_UiCam != null )
			{
				for ( int i = 0; i < m_UiCam.transform.childCount; ++i )
				{
					NGameDamageGui gameDamageGui2 = m_UiCam.transform.GetChild(i).GetComponent<NGameDamageGui>();

					if ( gameDamageGui2 != null && gameDamageGui2 != gameDamageGui &&
						 gameDamageGui2.m_AttachObj == nPlayer.gameObject )
					{
						++flyIndex;
					}
				}
			}

			if ( gameDamageGui != null ) gameDamageGui.m_Offset.y += flyIndex * 0.2f;
		}		
	}

	/// <summary>
	/// Pushes one log dialog with the text; a hidden battle GUI suppresses it, and a missing prefab
	/// only logs.
	/// </summary>
	public void AddGameLog(string strLog)
	{
		if ( NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.ShowGameGui == false ) return;

		var gameLogRes = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NGameLogPreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
		if ( gameLogRes == null ) Debug.Log("not exist bundle/gui/ingame/NGameLogPreFab.prefab");

		if ( gameLogRes != null )
		{
			GameObject gameLogObj = PushDialog(gameLogRes);
			if ( gameLogObj != null )
			{
				NGameLog gameLog = gameLogObj.GetComponent<NGameLog>();
				if ( gameLog != null && gameLog.m_txLog != null )
				{
					gameLog.m_txLog.text = strLog;
				}
			}
		}
	}

	/// <summary>
	/// 상속용. 승리했을때 카메라 셋팅
	/// </summary>
	virtual protected void SetVictoryCamera() {}

	virtual public void SetBattleEnable(bool pause) {}

	/// <summary>
	/// Each side stores the transforms it will restore later.
	/// </summary>
	virtual public void BackUpRecoverTransform()
	{
		if ( NDeckManager.sm_Instance )
			NDeckManager.sm_Instance.BackUpRecoverTransform();
		if ( NEnemyManager.sm_Instance )
			NEnemyManager.sm_Instance.BackUpRecoverTransform();
	}

	/// <summary>
	/// Builds a facing from two spots: the enemy spot of waveIdx and the deck spot of the next
	/// wave. Without inverse, it looks from the deck's next spot toward the enemy spot; inverse
	/// flips it.
	/// </summary>
	virtual public Quaternion GetHeadingRotate(int waveIdx, bool inverse)
	{
		Vector3 point1 = Vector3.zero;
		Vector3 point2 = Vector3.zero;

		if ( NEnemyManager.sm_Instance != null ) point1 = NEnemyManager.sm_Instance.GetSpotPos(waveIdx);
		if ( NDeckManager.sm_Instance != null ) point2 = NDeckManager.sm_Instance.GetSpotPos(waveIdx+1);
		
		Vector3 dirNext = Vector3.forward;
		if ( inverse )
		{
			dirNext = point2 - point1;
		}
		else 
		{
			dirNext = point1 - point2;
		}

		return Quaternion.LookRotation(dirNext, Vector3.up);
	}

	/// <summary>
	/// True while either side has queued actions, a monopoly is running, or a tactical selection is
	/// active; any one condition is enough.
	/// </summary>
	public virtual bool IsTurnQueueAction() // 패킷 이벤드 마지막에 호출됨..
	{
		bool isQueueAction = false;
		if ( NDeckManager.sm_Instance != null && NDeckManager.sm_Instance.IsQueueAction() )
		{
			isQueueAction = true;
		}

		if ( NEnemyManager.sm_Instance != null && NEnemyManager.sm_Instance.IsQueueAction() )
		{
			isQueueAction = true;
		}

		if ( m_MonopolyTime > 0 )
		{
			isQueueAction = true;
		}

		if ( NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.TacticalMode != NTacticalSystemGui.NTacticalMode.Select_None )
		{
			isQueueAction = true;
		}

		return isQueueAction;
	}

	/// <summary>
	/// Returns the class that the current wave's troop gives to the player's card, or 0 when the
	/// troop or the card cannot be found. The CardInst of the player must not be null.
	/// </summary>
	public int GetClassPlayer(NPlayer player)
	{
		int troopIndex = 0;
		if ( NEnemyManager.sm_Instance != null ) troopIndex = NEnemyManager.sm_Instance.m_WaveIndex;

		int troopId = 0;
		// The troop id comes from the session's random troop for the current wave index; without a
		// session, id 0 is looked up.
		if ( NSession.sm_Session != null ) troopId = NSession.sm_Session.GetRandTroop(troopIndex);

		NTroopData troopData = NDataManager.sm_Instance.FindTroopData(troopId);
		if ( troopData != null && troopData.m_CardList != null )
		{
			for ( int i = 0; i < troopData.m_CardList.Length; ++i )
			{
				// m_CardList and m_ClassList are parallel arrays. With cards [101, 205] and
				// classes [0, 3], a player holding card 205 gets class 3.
				if ( troopData.m_CardList[i] == player.CardInst.CardData.m_CardIndex &&
					 troopData.m_ClassList != null && i < troopData.m_ClassList.Length )
				{
					return troopData.m_ClassList[i];
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// The reverse lookup: the first position whose class matches gives a card index, which is
	/// resolved to an enemy player; deck players are never returned.
	/// </summary>
	public NPlayer GetPlayerByClass(int classId)
	{
		int troopIndex = 0;
		if ( NEnemyManager.sm_Instance != null ) troopIndex = NEnemyManager.sm_Instance.m_WaveIndex;

		int troopId = 0;
		if ( NSession.sm_Session != null ) troopId = NSession.sm_Session.GetRandTroop(troopIndex);

		NTroopData troopData = NDataManager.sm_Instance.FindTroopData(troopId);
		if ( troopData != null && troopData.m_ClassList != null )
		{
			for ( int i = 0; i < troopData.m_ClassList.Length; ++i )
			{
				if ( troopData.m_ClassList[i] == classId &&
				    troopData.m_CardList != null && i < troopData.m_CardList.Length )
				{
					return NEnemyManager.sm_Instance.FindPlayerByCardIndex(troopData.m_CardList[i]);
				}
			}
		}

		return null;
	}

	virtual protected void ThinkAi() {}

	/// <summary>
	/// Opens the boss HP dialog only when the current troop has a SuperBoss-class player, and binds
	/// the dialog to that player.
	/// </summary>
	virtual protected void PushBossVitalGui(string path)
	{
		NPlayer bossPlayer = GetPlayerByClass((int)NCardTrait.SuperBoss);
		if ( bossPlayer == null ) return;

		GameObject bossVitalGui = PushDialog(path, GameLoad.CachingType.Mortality_LoadStep);
		if ( bossVitalGui != null )
		{
			NDeckInfoGui deckInfoGui = bossVitalGui.GetComponent<NDeckInfoGui>();
			if ( deckInfoGui != null )
			{
				deckInfoGui.SetAttachPlayer(bossPlayer);
			}
		}
	}

	/// <summary>
	///  On skill event receiver
	/// </summary>
	/// <param name="nPlayer">user</param>
	/// <param name="skillData">skill data</param>
	/// <param name="cutScene">cut scene(It can be null)</param>
	virtual public void OnNotify_OnSkill(NPlayer nPlayer, NSkillData skillData, Cutscene cutScene)
	{
		// Reacts to a skill being cast: sets the skill wait, may start a monopoly with a scene
		// fade and camera focus, handles ultimate speed-up or skip, and shows the skill banner.
		if ( nPlayer == null || skillData == null ) return;

		// This result decides most branches below; the ultimate and non-ultimate paths are
		// disjoint.
		bool isUltimate = nPlayer.m_Ai.IsUltimateSkill(skillData);

		// Without a cutscene, m_SkillWaitTime keeps its previous value.
		if ( cutScene != null )
		{
			if ( isUltimate ) m_SkillWaitTime = cutScene.Duration + 0.1f;	
			else m_SkillWaitTime = 0.5f;
		}

		// An ultimate turns off the tactical toggle if it is on.
		if ( isUltimate && NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_TgTactical != null && NSceneGameRootGui.sm_Instance.m_TgTactical.value )
		{
			NSceneGameRootGui.sm_Instance.m_TgTactical.value = false;
		}

		// Only a non-ultimate active skill cast by the user team can start a monopoly.
		bool isMonopolyPlayer = false;
		if ( isUltimate == false && nPlayer.m_Ai != null && nPlayer.m_Ai.IsActiveSkill(skillData) && nPlayer.TeamFlag == NTeamFlag.User ) 
		{
			isMonopolyPlayer = true;
		}

		bool isSkillPresent = true; 

		// If the animator's skill_Idx does not match the skill's first mecanim, the cast is
		// treated as not presented: no banner and no monopoly.
		if ( nPlayer.m_Ai.AniState_Integer("skill_Idx") != (int)skillData.m_Mecanim0 ) 
		{
			isSkillPresent = false;
			isMonopolyPlayer = false;
		}

		float monopolyTime = 0.0f;
		if ( isMonopolyPlayer )
		{
			monopolyTime = NConstantsCS.GameSetting.SkillMonopolyTime;
		}

		// Starting a monopoly slows time, shortening the window if acceleration is on, and keeps
		// the caster on zero-time update so it plays at normal speed.
		if ( monopolyTime > 0 )
		{
			m_MonopolyTime = monopolyTime;

			SetMonopolyTimeScale(true);

			nPlayer.StartZeroTimeUpdater();
			m_MonopolyPlayerList.Add(nPlayer);
		}

		// Restores the caster's own shader and colour, fades anything standing between the camera
		// and the caster, then darkens the rest of the scene for the same length, with the caster
		// excluded.
		if ( monopolyTime > 0 && isUltimate == false )
		{
			nPlayer.RecoverShader();
			nPlayer.RecoverColor();

			SetFadeRaycast(monopolyTime, nPlayer);

			List<GameObject> exceptList = new List<GameObject>();
			exceptList.Add(nPlayer.gameObject);

			SetFadeScene(monopolyTime, 0.1f, 0.1f, 0.5f, exceptList);
		}

		// The camera focus needs the SkillFocusCamera option and a non-ultimate active skill. With
		// no monopoly, monopolyTime is 0, so the move takes zero time.
		if ( NConfigManager.SkillFocusCamera && m_MainCamera != null && nPlayer.m_Ai.IsActiveSkill(skillData) && isUltimate == false )
		{
			NCameraState currentCameraState = m_MainCamera.CameraState;

			// After the focus, the camera goes to Chase during battle, to PathChase during the
			// intro walk, and otherwise back to its current state.
			if( GetGameState() == NGameState.NGameState_BattleBegin )
				currentCameraState = NCameraState.CameraState_Chase;

			if( GetGameState() == NGameState.NGameState_IntroWave )
				currentCameraState = NCameraState.CameraState_PathChase;

			Vector3 camMoveDir = nPlayer.transform.position - m_MainCamera.CamPos;
			float camMoveLen = camMoveDir.magnitude;

			// Moves the camera up to 2 units toward the caster without going inside m_ZoomDistMin.
			// At distance 5.5 with a minimum of 4, 5.5 − 2 = 3.5 falls below 4, so the zoom
			// becomes 4 − 3.5 = 0.5 and the camera ends 5.0 away.
			float skillCamZoom = 2.0f;
			if ( camMoveLen > m_MainCamera.m_ZoomDistMin )
			{
				if ( camMoveLen - skillCamZoom < m_MainCamera.m_ZoomDistMin )
				{
					skillCamZoom = m_MainCamera.m_ZoomDistMin - (camMoveLen - skillCamZoom);
				}
			}
			else
			{
				skillCamZoom = 0.0f;
			}

			// Dividing by the length normalises the direction; when the camera was already inside
			// the minimum, the scale of 0 leaves it in place.
			camMoveDir = camMoveDir / camMoveLen;
			camMoveDir = camMoveDir * skillCamZoom;

			// The look target moves three quarters of the way from its current point to the
			// caster's hit position.
			Vector3 camTarPos = m_MainCamera.CamTarPos + (nPlayer.GetHitPosition() - m_MainCamera.CamTarPos) * 0.75f;
			Vector3 camPos = m_MainCamera.CamPos + camMoveDir;
			
			m_MainCamera.SetCameraFocus(camPos, camTarPos, monopolyTime/4.0f);
			m_MainCamera.SetNextCameraState(currentCameraState);
		}

		// 궁극기일때 TimeScale 조정.. (일단 스킵처리..)
		if ( isUltimate )
		{
			// With auto-skip on, the ultimate is played faster for its cutscene length, and
			// ProcGame takes the boost away when m_HiperAccelerationTime expires.
			if ( NConfigManager.OnSkipUltimate && cutScene != null )
			{
				m_HiperAccelerationTime = cutScene.Duration;

				NSession.TimeScale += NConstantsCS.GameSetting.AddUltiAcceleration;
			}
			else if ( cutScene != null )
			{
				// Without auto-skip, a skip button is shown that turns off after the cutscene
				// length.
				if ( NSceneGameRootGui.sm_Instance != null )
				{
					NSceneGameRootGui.sm_Instance.ShowBtnUltiSkipObj(true);
					NSceneGameRootGui.sm_Instance.SetBtnUltiSkipObjOffTime(cutScene.Duration);
				}
			}

			// Each ultimate moves the children of the out-spawn root under the spawn root.
			OutSpawnToSpawn();
		}
		
		// During an ultimate, both sides hide everyone except the caster for the cinematic; any
		// other skill shows all players.
		if ( isUltimate )
		{
			if ( NDeckManager.sm_Instance )
			{
				NDeckManager.sm_Instance.SetCineShow(false, nPlayer);
			}

			if ( NEnemyManager.sm_Instance )
			{
				NEnemyManager.sm_Instance.SetCineShow(false, nPlayer);
			}
		}
		else
		{
			if ( NDeckManager.sm_Instance )
			{
				NDeckManager.sm_Instance.SetCineShow(true, null);
			}

			if ( NEnemyManager.sm_Instance )
			{
				NEnemyManager.sm_Instance.SetCineShow(true, null);
			}
		}

		// A user skill during the intro walk stops the deck's navigation and sets a wait of the
		// cutscene length plus 0.05 s; ProcGame then sends the deck to its battle spot.
		if ( nPlayer.GetTeamFlag() == NTeamFlag.User && m_GameState == NGameState.NGameState_IntroWave )
		{
			m_IntroWaitTime = (cutScene != null ? cutScene.Duration : 0.0f) + 0.05f;
			if ( NDeckManager.sm_Instance != null )
			{
				NDeckManager.sm_Instance.StopNave();
			}
		}

		if ( NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying() )
		{
			NTutorialManagerGui.sm_Instance.OnNotify_OnSkill(nPlayer, skillData);
		}

		// 스킬이 발동됨 표시 하자
		if ( isSkillPresent && skillData.m_SkillType == NSkillType.Use && 
			NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.ShowGameGui && NSceneGameRootGui.sm_Instance.m_SkillPresentDlgPrefab != null )
		{
			// The banner appears only for presented skills of type Use while the battle GUI is
			// visible and its prefab is set.
			GameObject skillPresentObj = PushDialog(NSceneGameRootGui.sm_Instance.m_SkillPresentDlgPrefab);

			if ( skillPresentObj != null )
			{
				NSkillPresentGui skillPresentGui = skillPresentObj.GetComponent<NSkillPresentGui>();
				if ( skillPresentGui != null )
				{
					skillPresentGui.InitSkillPresentGui(nPlayer.TeamFlag, nPlayer.CardInst.CardData, skillData);
				}
			}
		}
	}

	/// <summary>
	/// Casts a ray from the current camera to the target on the Player and EnemyPlayer layers and
	/// fades every other player hit along the way for fadeTime.
	/// </summary>
	protected void SetFadeRaycast(float fadeTime, NPlayer tarPlayer)
	{
		Camera curCamera = NUtil.GetCurrentCamera();
		if ( curCamera == null ) return;

		Vector3 dir = tarPlayer.transform.position - curCamera.transform.position;
		float dist = dir.magnitude;

		string[] layerMasks = { "Player", "EnemyPlayer" };
		int mask = LayerMask.GetMask(layerMasks);

		RaycastHit[] hits = null;
		// The ray direction is normalised and its length limited to the camera-to-target distance,
		// so players behind the target are not hit.
		hits = Physics.RaycastAll(new Ray(curCamera.transform.position, dir/dist), dist, mask);
		if( hits != null && hits.Length > 0 )
		{
			for( int i = 0; i < hits.Length; ++i )
			{
				// The target's own collider is skipped, so the caster never fades itself.
				if ( tarPlayer.gameObject == hits[i].collider.gameObject ) continue; // 타겟

				// A collider whose origin lies farther from the camera than the target's origin is
				// skipped, even if the ray touched its volume.
				if ( dist < (hits[i].collider.transform.position - curCamera.transform.position).magnitude ) continue;

				NPlayer hitPlayer = hits[i].collider.GetComponent<NPlayer>();
				if ( hitPlayer == null ) continue;

				hitPlayer.SetFadeHold(fadeTime);
			}
		}
	}

	/// <summary>
	/// Advances the scene fade in unscaled time. Step 0 darkens, step 1 holds, step 2 brightens
	/// again through RecoverFadeScene, and any other step deactivates the fade.
	/// </summary>
	public virtual void Update_FadeScene()
	{
		// Inactive means no work, which is the usual state between skills.
		if ( m_FadeSceneData == null || m_FadeSceneData.m_Active == false ) return;

		// Unscaled time keeps the fade length the same while a monopoly has slowed the game.
		m_FadeSceneData.m_ProcTime += NUtil.UnscaledDeltaTime();
		
		switch ( m_FadeSceneData.m_FadeStep )
		{
			case 0:
				// A zero fade-in time jumps straight to fully dark in the first frame.
				if ( m_FadeSceneData.m_FadeInTime > 0.0f ) m_FadeSceneData.m_ToPos = Mathf.Clamp(m_FadeSceneData.m_ProcTime / m_FadeSceneData.m_FadeInTime, 0.0f, 1.0f);
				else m_FadeSceneData.m_ToPos = 1.0f;

				// Blends from full brightness toward m_ToLightFactor. With a target of 0.5,
				// halfway through the fade-in the factor is 0.75.
				float lightFactor = 1.0f * (1.0f - m_FadeSceneData.m_ToPos) + m_FadeSceneData.m_ToLightFactor * m_FadeSceneData.m_ToPos;				

				foreach ( NFadeSceneObj fadeSceneObj in m_FadeSceneData.m_StageObjList )
				{
					if ( fadeSceneObj == null || fadeSceneObj.m_Obj == null ) continue;

					// Colours are rebuilt from the backups each frame rather than scaled in place,
					// so repeated frames do not compound the darkening. The alpha channel is
					// scaled too.
					Renderer[] renderers = fadeSceneObj.m_Obj.GetComponents<Renderer>();
					int colorIdx = 0;
					for ( int i = 0; i < renderers.Length; ++i )
					{
						Renderer renderer = renderers[i];
						if ( renderer == null ) continue;
						// Backed-up colours are matched in order to renderers with a colour property. Any renderer past
						// the saved count is left alone.
						if ( colorIdx >= fadeSceneObj.m_BackUpColorList.Count ) break;

						if ( renderer.material != null && renderer.material.HasProperty("_Color") )
						{
							renderer.material.color = new Color(fadeSceneObj.m_BackUpColorList[colorIdx].r * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].g * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].b * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].a * lightFactor);
							++colorIdx;
						}
					}
				}

				// Spawned objects and players are darkened the same way, using the backups
				// captured in SetFadeScene.
				foreach ( NFadeSceneObj fadeSceneObj in m_FadeSceneData.m_SpawnObjList )
				{
					if ( fadeSceneObj == null || fadeSceneObj.m_Obj == null ) continue;

					Renderer[] renderers = fadeSceneObj.m_Obj.GetComponentsInChildren<Renderer>();
					int colorIdx = 0;
					for ( int i = 0; i < renderers.Length; ++i )
					{
						Renderer renderer = renderers[i];
						if ( renderer == null ) continue;
						if ( colorIdx >= fadeSceneObj.m_BackUpColorList.Count ) break;

						if ( renderer.material != null && renderer.material.HasProperty("_Color") )
						{
							renderer.material.color = new Color(fadeSceneObj.m_BackUpColorList[colorIdx].r * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].g * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].b * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].a * lightFactor);
							++colorIdx;
						}
					}
				}

				// ProcTime restarts at each step change, so each step measures its own length.
				if ( m_FadeSceneData.m_ToPos >= 1.0f )
				{
					m_FadeSceneData.m_ProcTime = 0.0f;
					m_FadeSceneData.m_FadeStep = 1;
				}
				break;
			// A hold time of zero never advances from this step; the scene stays dark until
			// ClearFadeScene or a new SetFadeScene ends it.
			case 1:
				if ( m_FadeSceneData.m_FadeHoldTime > 0.0f && m_FadeSceneData.m_ProcTime >= m_FadeSceneData.m_FadeHoldTime )
				{
					m_FadeSceneData.m_ProcTime = 0.0f;
					m_FadeSceneData.m_FadeStep = 2;
				}
				break;
			// RecoverFadeScene brightens again and ends the fade once it reaches full brightness.
			case 2:
				RecoverFadeScene();
				break;
			default:
				m_FadeSceneData.m_Active = false;
				break;
		}
	}

	/// <summary>
	/// Pushes apart heroes whose circles overlap by adjusting DeltaPosition, only during battle and
	/// only for landed, idle players that are not syncing a skill.
	/// </summary>
	protected void Update_IntersectHero()
	{
		if ( m_GameState != NGameState.NGameState_BattleBegin ) return;

		// Both teams share one list, so heroes of either side push each other.
		List<NPlayer> allUserList = new List<NPlayer>();

		if ( NDeckManager.sm_Instance != null )
		{
			for ( int i = 0; i < NDeckManager.sm_Instance.m_PlayerList.Count; ++i )
			{
				if ( NDeckManager.sm_Instance.m_PlayerList[i] != null && NDeckManager.sm_Instance.m_PlayerList[i].m_Player != null && NDeckManager.sm_Instance.m_PlayerList[i].m_Player.m_PlayerState == NPlayerState.Land &&
					 NDeckManager.sm_Instance.m_PlayerList[i].m_Player.m_Ai.IsRunning() == false && 
					 NDeckManager.sm_Instance.m_PlayerList[i].m_Player.m_Ai.IsUltimateSkillSync() == false && 
					 NDeckManager.sm_Instance.m_PlayerList[i].m_Player.m_Ai.IsActiveSkillSync() == false &&
					 NDeckManager.sm_Instance.m_PlayerList[i].m_Player.m_Ability.GetEnableState(NBuffType.None) )
				{
					allUserList.Add(NDeckManager.sm_Instance.m_PlayerList[i].m_Player);
				}
			}
		}

		if ( NEnemyManager.sm_Instance != null )
		{
			for ( int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; ++i )
			{
				if ( NEnemyManager.sm_Instance.m_PlayerList[i] != null && NEnemyManager.sm_Instance.m_PlayerList[i].m_Player != null && NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.m_PlayerState == NPlayerState.Land &&
					 NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.m_Ai.IsRunning() == false && 
					 NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.m_Ai.IsUltimateSkillSync() == false && 
					 NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.m_Ai.IsActiveSkillSync() == false && 
					 NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.m_Ability.GetEnableState(NBuffType.None) )
				{
					allUserList.Add(NEnemyManager.sm_Instance.m_PlayerList[i].m_Player);
				}
			}
		}

		// Fewer than two candidates cannot overlap.
		if ( allUserList.Count < 2 ) return;

		// Every ordered pair is visited, so an overlapping pair A–B is handled once from A and
		// once from B in the same frame.
		for ( int i = 0; i < allUserList.Count; ++i )
		{
			NPlayer nPlayer = allUserList[i];
			List<NPlayer> interSectList = new List<NPlayer>();
			List<float> distList = new List<float>();
			// Pushes from earlier pairs already sit in DeltaPosition, so later checks in the same
			// frame see the adjusted positions.
			GetIntersectHeroList(nPlayer, allUserList, ref interSectList, ref distList);

			if ( interSectList.Count > 0 && interSectList.Count == distList.Count )
			{
				for ( int j = 0; j < interSectList.Count; ++j )
				{
					// Horizontal direction from the other hero toward this one; the vertical part
					// is dropped so pushes stay on the ground plane.
					Vector3 hitDir = nPlayer.transform.position - interSectList[j].transform.position;
					hitDir.y = 0;
					hitDir.Normalize();

					// The push grows with centre distance and with scaled frame time. At distance
					// 0.6 and a 0.02 s frame, it is 0.6 × 0.02 × 2 = 0.024.
					float powDist = distList[j] * Time.deltaTime * 2.0f;

					if ( NUtil.EqualFloat(nPlayer.GetRadius(), interSectList[j].GetRadius(), 0.01f) ) // 뉴턴의 운동 법칙
					{
						// With radii equal within 0.01, each hero moves half the push in opposite
						// directions.
						nPlayer.m_Ability.DeltaPosition += hitDir * powDist/2;
						hitDir *= -1.0f;
						interSectList[j].m_Ability.DeltaPosition += hitDir * powDist/2;
					}
					else if ( nPlayer.GetRadius() > interSectList[j].GetRadius() )
					{
						// When this hero is larger, only the smaller one moves, away from this
						// hero.
						hitDir.Scale(new Vector3(-1, -1, -1));
						interSectList[j].m_Ability.DeltaPosition += hitDir * powDist;
					}
					else if ( nPlayer.GetRadius() < interSectList[j].GetRadius() )
					{
						// When this hero is smaller, it moves away by the full push, and the
						// larger one stays put.
						nPlayer.m_Ability.DeltaPosition += hitDir * powDist;
					}
				}
			}
		}
	}

	/// <summary>
	/// Collects every other hero overlapping nPlayer, with the matching centre distances in a
	/// parallel list.
	/// </summary>
	private void GetIntersectHeroList(NPlayer nPlayer, List<NPlayer> allUserList, ref List<NPlayer> interSectList, ref List<float> distList)
	{
		for ( int i = 0; i < allUserList.Count; ++i )
		{
			if ( allUserList[i] == nPlayer ) continue;

			float dist = IntersectHero(nPlayer, allUserList[i]);
			
			if ( dist > 0.0f )
			{
				distList.Add(dist);
				interSectList.Add(allUserList[i]);
			}
		}
	}

	/// <summary>
	/// Returns the centre distance when the two circles overlap, else 0. Because of the caller's
	/// test against 0, heroes at exactly the same point count as not overlapping.
	/// </summary>
	private float IntersectHero(NPlayer aPlayer, NPlayer bPlayer)
	{
		// Pending DeltaPosition is included, so the test uses where each hero will be after this
		// frame's pushes.
		Vector3 aPos = aPlayer.transform.position + aPlayer.m_Ability.DeltaPosition;
		Vector3 bPos = bPlayer.transform.position + bPlayer.m_Ability.DeltaPosition;

		float dist = (aPos - bPos).magnitude;
		if ( dist <= aPlayer.GetRadius() + bPlayer.GetRadius() )
		{
			return dist;
		}

		return 0.0f;
	}

	/// <summary>
	/// Runs the StartTimeScale ramp in unscaled time. Step 1 eases in, step 2 holds, step 3 eases
	/// back out, and step 0 is idle.
	/// </summary>
	protected void Update_GameTimeScaleData()
	{
		if ( m_GameTimeScaleData == null ) return;

		switch ( m_GameTimeScaleData.m_GameTimeScaleStep )
		{
			case 1:
				// Step 1 lasts Duration × InRatio. The time scale blends from the starting value
				// toward the target, clamped between 0.1 and the base.
				float gameTime1 = Mathf.Clamp(m_GameTimeScaleData.m_ProcTime / (m_GameTimeScaleData.m_Duraion * m_GameTimeScaleData.m_InRatio), 0.0f, 1.0f);
				NSession.TimeScale = Mathf.Clamp(m_GameTimeScaleData.m_FromTimeScale * (1.0f - gameTime1) + m_GameTimeScaleData.m_ToTimeScale * gameTime1, 0.1f, m_GameTimeScaleData.m_BaseTimeScale);

				if ( gameTime1 >= 1.0f )
				{
					NSession.TimeScale = m_GameTimeScaleData.m_ToTimeScale;
					m_GameTimeScaleData.m_GameTimeScaleStep = 2;
					m_GameTimeScaleData.m_ProcTime = 0.0f;
				}
				break;
			case 2:
				// The hold takes what is left of Duration after both ramps. With 2 s at 0.25 each,
				// it holds 1 s between two 0.5 s ramps.
				float holdTime = m_GameTimeScaleData.m_Duraion - (m_GameTimeScaleData.m_Duraion * m_GameTimeScaleData.m_InRatio + m_GameTimeScaleData.m_Duraion * m_GameTimeScaleData.m_OutRatio);
				if ( m_GameTimeScaleData.m_ProcTime >= holdTime )
				{
					m_GameTimeScaleData.m_GameTimeScaleStep = 3;
					m_GameTimeScaleData.m_ProcTime = 0.0f;
				}
				break;
			case 3:
				// Step 3 lasts Duration × OutRatio and blends from the target back to the base
				// acceleration; at the end, the base is applied exactly and the step returns to 0.
				float gameTime3 = Mathf.Clamp(m_GameTimeScaleData.m_ProcTime / (m_GameTimeScaleData.m_Duraion * m_GameTimeScaleData.m_OutRatio), 0.0f, 1.0f);
				NSession.TimeScale = Mathf.Clamp(m_GameTimeScaleData.m_ToTimeScale * (1.0f - gameTime3) + m_GameTimeScaleData.m_BaseTimeScale * gameTime3, 0.1f, m_GameTimeScaleData.m_BaseTimeScale);

				if ( gameTime3 >= 1.0f )
				{
					NSession.TimeScale = m_GameTimeScaleData.m_BaseTimeScale;
					m_GameTimeScaleData.m_GameTimeScaleStep = 0;
				}
				break;
		}

		// ProcTime grows after the switch, so a step change that zeroes it still gets this frame's
		// time added.
		m_GameTimeScaleData.m_ProcTime += NUtil.UnscaledDeltaTime();
	}

	/// <summary>
	/// Brightens the faded objects from m_ToLightFactor back to their backed-up colours. When the
	/// blend reaches 1, the fade deactivates and resets to step 0.
	/// </summary>
	private void RecoverFadeScene()
	{
		if ( m_FadeSceneData.m_FadeInTime > 0.0f ) m_FadeSceneData.m_ToPos = Mathf.Clamp(m_FadeSceneData.m_ProcTime / m_FadeSceneData.m_FadeOutTime, 0.0f, 1.0f);
		// Clamped to 0–1, so the restored colours never exceed their backups.
		float lightFactor = Mathf.Clamp(m_FadeSceneData.m_ToLightFactor * (1.0f - m_FadeSceneData.m_ToPos) + 1.0f * m_FadeSceneData.m_ToPos, 0.0f, 1.0f);
				
		foreach ( NFadeSceneObj fadeSceneObj in m_FadeSceneData.m_StageObjList )
		{
			if ( fadeSceneObj == null || fadeSceneObj.m_Obj == null ) continue;

			Renderer[] renderers = fadeSceneObj.m_Obj.GetComponentsInChildren<Renderer>();
			int colorIdx = 0;
			for ( int i = 0; i < renderers.Length; ++i )
			{
				Renderer renderer = renderers[i];
				if ( renderer == null ) continue;
				if ( colorIdx >= fadeSceneObj.m_BackUpColorList.Count ) break;

				if ( renderer.material != null && renderer.material.HasProperty("_Color") )
				{
					renderer.material.color = new Color(fadeSceneObj.m_BackUpColorList[colorIdx].r * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].g * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].b * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].a * lightFactor);
					++colorIdx;
				}
			}
		}

		foreach ( NFadeSceneObj fadeSceneObj in m_FadeSceneData.m_SpawnObjList )
		{
			if ( fadeSceneObj == null || fadeSceneObj.m_Obj == null ) continue;

			Renderer[] renderers = fadeSceneObj.m_Obj.GetComponentsInChildren<Renderer>();
			int colorIdx = 0;
			for ( int i = 0; i < renderers.Length; ++i )
			{
				Renderer renderer = renderers[i];
				if ( renderer == null ) continue;
				if ( colorIdx >= fadeSceneObj.m_BackUpColorList.Count ) break;

				if ( renderer.material != null && renderer.material.HasProperty("_Color") )
				{
					renderer.material.color = new Color(fadeSceneObj.m_BackUpColorList[colorIdx].r * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].g * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].b * lightFactor, fadeSceneObj.m_BackUpColorList[colorIdx].a * lightFactor);
					++colorIdx;
				}
			}
		}

		// Only a completed blend resets the fade data; otherwise Update_FadeScene calls this again
		// next frame.
		if ( m_FadeSceneData.m_ToPos >= 1.0f )
		{
			m_FadeSceneData.m_Active = false;
			m_FadeSceneData.m_ProcTime = 0.0f;
			m_FadeSceneData.m_FadeStep = 0;
		}
	}

	/// <summary>
	/// One faded object with the colours of the renderers under it that have a _Color property, in
	/// the order GetComponentsInChildren returned them.
	/// </summary>
	public class NFadeSceneObj
	{
		public GameObject m_Obj;
		/// <summary>
		/// Entries line up by position with the renderers that have _Color, not with every
		/// renderer.
		/// </summary>
		public List<Color> m_BackUpColorList = new List<Color>();
	}

	/// <summary>
	/// Everything one scene fade needs: step and elapsed time, the target light factor, the three
	/// phase lengths, and the cached object lists with their dirty flags.
	/// </summary>
	public class NFadeSceneData
	{
		public bool m_Active;
		public int m_FadeStep;
		public float m_ProcTime;
		public float m_ToPos;
		public float m_ToLightFactor;
		public float m_FadeInTime;
		public float m_FadeOutTime;
		public float m_FadeHoldTime;
		/// <summary>
		/// The stage list is built once while this flag is true, and SetFadeScene then clears the
		/// flag.
		/// </summary>
		public bool m_Dirty_StageObj = true; 
		public List<NFadeSceneObj> m_StageObjList = new List<NFadeSceneObj>();		
		public bool m_Dirty_SpawnObj = true;
		public List<NFadeSceneObj> m_SpawnObjList = new List<NFadeSceneObj>();
	}

	/// <summary>
	/// Parameters and progress of one time-scale ramp, including the base scale to return to at the
	/// end.
	/// </summary>
	public class NGameTimeScaleData
	{
		public int m_GameTimeScaleStep;
		public float m_Duraion;	
		public float m_InRatio;
		public float m_OutRatio;
		public float m_FromTimeScale;
		public float m_ToTimeScale;
		public float m_ProcTime;
		public float m_BaseTimeScale;
	}

	/// <summary>
	/// Returns the first living opponent whose active skill currently targets nPlayer, or null when
	/// none does or the team is neither User nor Enemy.
	/// </summary>
	public virtual NPlayer GetDangerousPlayer(NPlayer nPlayer) 
	{
		if ( nPlayer == null ) return null;

		NPlayer resultPlayer = null;

		NCardManager tarManager = null;

		// Only User and Enemy have an opposing manager; any other team flag leaves tarManager
		// null.
		switch ( nPlayer.GetTeamFlag() )
		{
		case NTeamFlag.User: tarManager = NEnemyManager.sm_Instance; break;
		case NTeamFlag.Enemy: tarManager = NDeckManager.sm_Instance; break;
		}

		if ( tarManager != null )
		{
			foreach ( NPlayerStateInfo playerStateInfo in tarManager.m_PlayerList )
			{
				// Dead players and players without AI are skipped.
				if ( playerStateInfo == null || playerStateInfo.m_Player == null || playerStateInfo.m_Player.m_Ai == null || playerStateInfo.m_Death == true ) continue;

				// Only players with an active skill and a non-empty target list are checked.
				if ( playerStateInfo.m_Player.m_Ai.m_ActiveSkillData != null && playerStateInfo.m_Player.m_Ai.m_TargetList != null && playerStateInfo.m_Player.m_Ai.m_TargetList.Count > 0 )
				{
					foreach ( NPlayer targetPlayer in playerStateInfo.m_Player.m_Ai.m_TargetList )
					{
						if ( targetPlayer == nPlayer )
						{
							resultPlayer = playerStateInfo.m_Player;
							break;
						}
					}
				}

				if ( resultPlayer != null ) break;
			}
		}

		return resultPlayer;
	}

	/// <summary>
	/// Applies CancelSkill(player) for each living deck player.
	/// </summary>
	public virtual void CancelSkill()
	{
		if ( NDeckManager.sm_Instance != null )
		{
			foreach ( NPlayerStateInfo playerStateInfo in NDeckManager.sm_Instance.m_PlayerList )
			{
				if ( playerStateInfo == null || playerStateInfo.m_Player == null || playerStateInfo.m_Death == true ) continue;

				if ( playerStateInfo != null ) CancelSkill(playerStateInfo.m_Player);
			}
		}
	}

	/// <summary>
	/// The team of nPlayer selects the whole side to cancel; the player passed in only chooses
	/// which branch runs.
	/// </summary>
	virtual public void CancelSkill(NPlayer nPlayer, int exceptSkillSlotIdx = -1)
	{
		if ( nPlayer == null ) return;

		// User cancels go through the deck info GUI list, so a user player without a GUI panel
		// keeps its reservations.
		switch ( nPlayer.GetTeamFlag() )
		{
		case NTeamFlag.User:

				if ( NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_DeckInfoGuiList != null )
				{
					foreach ( NDeckInfoGui deckInfoGui in NSceneGameRootGui.sm_Instance.m_DeckInfoGuiList )
					{
						if ( deckInfoGui == null || deckInfoGui.m_IconSkillList == null ) continue;

						// A panel is skipped if any link from it to its player's card skill data
						// is missing.
						if ( deckInfoGui.AttachPlayer == null || deckInfoGui.AttachPlayer.m_SkillInven == null || deckInfoGui.AttachPlayer.m_Ai == null || deckInfoGui.AttachPlayer.CardInst == null || deckInfoGui.AttachPlayer.CardInst.m_CardData == null || deckInfoGui.AttachPlayer.CardInst.m_CardData.m_ActiveSkillDatas == null ) continue;

						List<NSkillData> skillDataList = new List<NSkillData>();
						foreach ( NSkillData skillData in deckInfoGui.AttachPlayer.CardInst.m_CardData.m_ActiveSkillDatas )
						{
							if ( skillData == null ) continue;
							skillDataList.Add(skillData);
						}
						if ( deckInfoGui.AttachPlayer.CardInst.m_CardData.m_UltimateSkillData != null )
						{
							skillDataList.Add(deckInfoGui.AttachPlayer.CardInst.m_CardData.m_UltimateSkillData);
						}

						foreach ( NSkillData skillData in skillDataList )
						{
							if ( skillData == null ) continue;
							// Only skills off cooldown are cancelled, since those are the ones
							// that could fire now; the ultimate is included with the active
							// skills.
							if ( deckInfoGui.AttachPlayer.m_SkillInven.IsSkillCool(skillData) == false )
							{
								deckInfoGui.AttachPlayer.m_Ai.ReserveCancel(skillData);
							}
						}
					}

				}

				break;
		// On the enemy side, the whole reservation list of every living enemy is cleared,
		// regardless of cooldown.
		case NTeamFlag.Enemy:

				if ( NEnemyManager.sm_Instance )
				{
					foreach ( NPlayerStateInfo playerStateInfo in NEnemyManager.sm_Instance.m_PlayerList )
					{
						if ( playerStateInfo == null || playerStateInfo.m_Death == true ) continue;
						if ( playerStateInfo.m_Player == null ) continue;
						if ( playerStateInfo.m_Player.m_Ai == null ) continue;

						if ( playerStateInfo.m_Player.m_Ai.SkillReserveInfoList.Count > 0 )
						{
							playerStateInfo.m_Player.m_Ai.SkillReserveInfoList.Clear();
						}
					}
				}

				break;
		}
	}

	/// <summary>
	/// Clears the reservations that each manager keeps itself, separate from the GUI-driven path in
	/// CancelSkill.
	/// </summary>
	virtual public void ClearPlayerSkillReserve()
	{
		if ( NDeckManager.sm_Instance )
			NDeckManager.sm_Instance.ClearPlayerSkillReserve ();
		if ( NEnemyManager.sm_Instance )
			NEnemyManager.sm_Instance.ClearPlayerSkillReserve ();
	}

	virtual public void SetBackupPosition() {}

	/// <summary>
	/// Does nothing when no fade is active; otherwise the fade ends at once.
	/// </summary>
	public void ClearFadeScene()
	{
		if ( m_FadeSceneData.m_Active )
		{
			// Sets elapsed time past the fade-out length, so RecoverFadeScene restores full
			// brightness at once and deactivates the fade.
			m_FadeSceneData.m_ProcTime = m_FadeSceneData.m_FadeOutTime+1;
			RecoverFadeScene();
		}
	}

	/// <summary>
	/// SetFadeScene.
	/// </summary>
	/// <param name="duration">만약 0보다 크면 FadeIn/FadeOutRatio는 비율이 됨.</param>
	public void SetFadeScene(float duration, float fadeInRatio, float fadeOutRatio, float tolightFactor, List<GameObject> exceptList)
	{
		// Ends any fade already running before setting up the new one, so colours are restored
		// before new backups are taken.
		if ( m_FadeSceneData == null ) return;

		// Without this, the new backups would capture colours that are already darkened.
		ClearFadeScene();

		m_FadeSceneData.m_Active = true;
		m_FadeSceneData.m_ToLightFactor = tolightFactor;
		m_FadeSceneData.m_FadeStep = 0;
		m_FadeSceneData.m_ProcTime = 0.0f;
		// With a positive duration, the ratios are fractions of it. Duration 3 with ratios 0.1 and
		// 0.1 gives 0.3 s in, 0.3 s out and 2.4 s hold.
		if ( duration > 0.0f ) 
		{
			m_FadeSceneData.m_FadeInTime = Mathf.Clamp(duration * fadeInRatio, 0.0f, duration);
			m_FadeSceneData.m_FadeOutTime = Mathf.Clamp(duration * fadeOutRatio, 0.0f, duration);
			m_FadeSceneData.m_FadeHoldTime = Mathf.Clamp(duration - (duration * fadeInRatio + duration * fadeOutRatio), 0.0f, duration);
		}
		else 
		{
			// With a duration of 0 or less, the ratios are taken as seconds and the hold is 0, so
			// the scene stays dark until ClearFadeScene is called.
			m_FadeSceneData.m_FadeInTime = fadeInRatio;
			m_FadeSceneData.m_FadeOutTime = fadeOutRatio;
			m_FadeSceneData.m_FadeHoldTime = 0.0f;
		}

		// Every transform under the stage props gets an entry holding the colours of its whole
		// subtree, so nested renderers are backed up under each of their ancestors.
		if ( m_FadeSceneData.m_Dirty_StageObj )
		{
			m_FadeSceneData.m_Dirty_StageObj = false;
			m_FadeSceneData.m_StageObjList.Clear();

			GameObject stageProbPrefab = GetStageProb();
			if ( stageProbPrefab != null )
			{
				Transform[] trans = stageProbPrefab.GetComponentsInChildren<Transform>();
				foreach ( Transform tran in trans )
				{
					if ( tran == null || tran.gameObject == null ) continue;

					NFadeSceneObj fadeSceneObj = new NFadeSceneObj();
					fadeSceneObj.m_Obj = tran.gameObject;

					Renderer[] renderers = fadeSceneObj.m_Obj.GetComponentsInChildren<Renderer>();
					foreach ( Renderer renderer in renderers )
					{
						if ( renderer == null ) continue;

						if ( renderer.material != null && renderer.material.HasProperty("_Color") )
						{
							fadeSceneObj.m_BackUpColorList.Add(renderer.material.color);
						}
					}

					if ( renderers.Length > 0 )
					{
						m_FadeSceneData.m_StageObjList.Add(fadeSceneObj);
					}
				}
			}
		}

		// The spawn list is rebuilt whenever m_Dirty_SpawnObj is set; this method does not clear
		// that flag, and the player entries below are appended after it.
		if ( m_FadeSceneData.m_Dirty_SpawnObj )
		{
			m_FadeSceneData.m_SpawnObjList.Clear();

			GameObject spawnRootPrefab = GetSpawnRoot();
			if ( spawnRootPrefab != null )
			{
				Transform[] trans = spawnRootPrefab.GetComponentsInChildren<Transform>();
				foreach ( Transform tran in trans )
				{
					if ( tran == null || tran.gameObject == null ) continue;

					NFadeSceneObj fadeSceneObj = new NFadeSceneObj();
					fadeSceneObj.m_Obj = tran.gameObject;

					Renderer[] renderers = fadeSceneObj.m_Obj.GetComponentsInChildren<Renderer>();
					foreach ( Renderer renderer in renderers )
					{
						if ( renderer == null ) continue;

						if ( renderer.material != null && renderer.material.HasProperty("_Color") )
						{
							fadeSceneObj.m_BackUpColorList.Add(renderer.material.color);
						}
					}

					if ( renderers.Length > 0 )
					{
						m_FadeSceneData.m_SpawnObjList.Add(fadeSceneObj);
					}
				}
			}
		}

		// Deck players are added to the fade unless they are null, already fading their model, or
		// in exceptList.
		if ( NDeckManager.sm_Instance != null && NDeckManager.sm_Instance.m_PlayerList.Count > 0 )
		{
			Transform[] activeTrans = new Transform[NDeckManager.sm_Instance.m_PlayerList.Count];

			for ( int i = 0; i < NDeckManager.sm_Instance.m_PlayerList.Count; ++i )
			{
				if ( NDeckManager.sm_Instance.m_PlayerList[i] == null || NDeckManager.sm_Instance.m_PlayerList[i].m_Player == null || NDeckManager.sm_Instance.m_PlayerList[i].m_Player.gameObject == null || NDeckManager.sm_Instance.m_PlayerList[i].m_Player.FadeModelStep > 0 ) continue;

				bool exception = false;
				foreach ( GameObject exceptObj in exceptList )
				{
					if ( NDeckManager.sm_Instance.m_PlayerList[i].m_Player.gameObject == exceptObj ) 
					{
						exception = true;
						break;
					}
				}

				if ( exception ) continue;

				// A player in the middle of a damage flash has its colour restored first, so the
				// flash colour is not saved as its backup.
				if ( NDeckManager.sm_Instance.m_PlayerList[i].m_Player.ProcTakeDamageFlash > 0.0f )
				{
					NDeckManager.sm_Instance.m_PlayerList[i].m_Player.RecoverColor();
					NDeckManager.sm_Instance.m_PlayerList[i].m_Player.ProcTakeDamageFlash = 0.0f;
				}

				// Skipped players leave a null slot in the array, and the loop below passes over
				// those slots.
				activeTrans[i] = NDeckManager.sm_Instance.m_PlayerList[i].m_Player.transform;
			}

			foreach ( Transform tran in activeTrans )
			{
				if ( tran == null || tran.gameObject == null ) continue;

				NFadeSceneObj fadeSceneObj = new NFadeSceneObj();
				fadeSceneObj.m_Obj = tran.gameObject;

				Renderer[] renderers = fadeSceneObj.m_Obj.GetComponentsInChildren<Renderer>();
				foreach ( Renderer renderer in renderers )
				{
					if ( renderer == null ) continue;

					if ( renderer.material != null && renderer.material.HasProperty("_Color") )
					{
						fadeSceneObj.m_BackUpColorList.Add(renderer.material.color);
					}
				}

				if ( renderers.Length > 0 )
				{
					m_FadeSceneData.m_SpawnObjList.Add(fadeSceneObj);
				}
			}
		}

		// Enemy players go through the same filtering and backup as deck players.
		if ( NEnemyManager.sm_Instance != null && NEnemyManager.sm_Instance.m_PlayerList.Count > 0 )
		{
			Transform[] activeTrans = new Transform[NEnemyManager.sm_Instance.m_PlayerList.Count];

			for ( int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; ++i )
			{
				if ( NEnemyManager.sm_Instance.m_PlayerList[i] == null || NEnemyManager.sm_Instance.m_PlayerList[i].m_Player == null || NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.gameObject == null || NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.FadeModelStep > 0 ) continue;

				bool exception = false;
				foreach ( GameObject exceptObj in exceptList )
				{
					if ( NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.gameObject == exceptObj ) 
					{
						exception = true;
						break;
					}
				}

				if ( exception ) continue;

				if ( NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.ProcTakeDamageFlash > 0.0f )
				{
					NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.RecoverColor();
					NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.ProcTakeDamageFlash = 0.0f;
				}

				activeTrans[i] = NEnemyManager.sm_Instance.m_PlayerList[i].m_Player.transform;
			}

			foreach ( Transform tran in activeTrans )
			{
				if ( tran == null || tran.gameObject == null ) continue;

				NFadeSceneObj fadeSceneObj = new NFadeSceneObj();
				fadeSceneObj.m_Obj = tran.gameObject;

				Renderer[] renderers = fadeSceneObj.m_Obj.GetComponentsInChildren<Renderer>();
				foreach ( Renderer renderer in renderers )
				{
					if ( renderer == null ) continue;

					if ( renderer.material != null && renderer.material.HasProperty("_Color") )
					{
						fadeSceneObj.m_BackUpColorList.Add(renderer.material.color);
					}
				}

				if ( renderers.Length > 0 )
				{
					m_FadeSceneData.m_SpawnObjList.Add(fadeSceneObj);
				}
			}
		}
	}

	/// <summary>
	/// Starts a time-scale ramp; a duration of 0 or less is ignored.
	/// </summary>
	public void StartTimeScale(float duration, float inRatio, float outRatio, float toTimeScale)
	{
		if ( duration <= 0.0f ) return;

		m_GameTimeScaleData.m_GameTimeScaleStep = 1;
		// With an inRatio of zero, the ramp skips the ease-in and the target scale applies when
		// the hold step begins, without a blend.
		if ( inRatio == 0.0f ) m_GameTimeScaleData.m_GameTimeScaleStep = 2;
		m_GameTimeScaleData.m_Duraion = duration;
		m_GameTimeScaleData.m_InRatio = inRatio;
		m_GameTimeScaleData.m_OutRatio = outRatio;
		m_GameTimeScaleData.m_FromTimeScale = NSession.TimeScale;
		m_GameTimeScaleData.m_ToTimeScale = toTimeScale;
		m_GameTimeScaleData.m_ProcTime = 0;
		m_GameTimeScaleData.m_BaseTimeScale = 1.0f;

		// The base the ramp returns to is 1.0 without a session; otherwise it is the option's
		// acceleration.
		if ( NSession.sm_Session != null )
		{
			m_GameTimeScaleData.m_BaseTimeScale = NGameOption.sm_Instance.GameAcceleration();
		}

		if ( m_MainCamera != null ) m_MainCamera.ClearCameraEff();
	}

	//////////////////////
	// NCinemaEvent에서 호출..
	virtual public void OnNotify_OnSpawnDeck(bool force = false) {}
	virtual public void OnNotify_OnEnemySpawnDeck() {}

	public GameObject GetFootEffRand()
	{
		if(m_RandFootStepEffects != null && m_RandFootStepEffects.Length > 0)
		{
			// The int overload of Random.Range excludes its maximum, so any index from 0 to Length
			// − 1 can be picked.
			int randNumber = UnityEngine.Random.Range(0,m_RandFootStepEffects.Length);

			return m_RandFootStepEffects[randNumber];
		}
		else
			return null;
	}

	/// <summary>
	/// Resets the think state of every player on both sides that has AI.
	/// </summary>
	protected void InitThinkAi()
	{
		if ( NDeckManager.sm_Instance != null )
		{
			foreach ( NPlayerStateInfo playerState in NDeckManager.sm_Instance.m_PlayerList )
			{
				if ( playerState != null && playerState.m_Player != null && playerState.m_Player.m_Ai != null ) playerState.m_Player.m_Ai.InitThinkAi();
			}
		}

		if ( NEnemyManager.sm_Instance != null )
		{
			foreach ( NPlayerStateInfo playerState in NEnemyManager.sm_Instance.m_PlayerList )
			{
				if ( playerState != null && playerState.m_Player != null && playerState.m_Player.m_Ai != null ) playerState.m_Player.m_Ai.InitThinkAi();					
			}
		}
	}

	/// <summary>
	/// Writes a log line for each refusal reason. Lock uses a literal text rather than a
	/// localization key, and reasons without a case log nothing.
	/// </summary>
	public void PrintSkillPermission(NSkillPermission sp)
	{
		switch ( sp )
		{
			case NSkillPermission.SkillPermission_Fail:		if ( sm_GameManager ) sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_Fail")); break;
			case NSkillPermission.SkillPermission_NoSkill:	if ( sm_GameManager ) sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_NoSkill")); break;
			case NSkillPermission.SkillPermission_Mana:		if ( sm_GameManager ) sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_Mana")); break;
			case NSkillPermission.SkillPermission_Hp:		if ( sm_GameManager ) sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_Hp")); break;
			case NSkillPermission.SkillPermission_Cool:		if ( sm_GameManager ) sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_Cool")); break;
			case NSkillPermission.SkillPermission_Grade:	if ( sm_GameManager ) sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_Grade")); break;
			case NSkillPermission.SkillPermission_Reserve:	if ( sm_GameManager ) sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_Reserve")); break;
			case NSkillPermission.SkillPermission_Death:	if ( sm_GameManager ) sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_Death")); break;
			case NSkillPermission.SkillPermission_State:	if ( sm_GameManager ) sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_State")); break;
			case NSkillPermission.SkillPermission_Lock:		if ( sm_GameManager ) sm_GameManager.AddGameLog("스킬 사용이 잠긴 영웅입니다."); break;
		}
	}

	/// <summary>
	/// Total kills over all cards. The sum is ushort, so in the default unchecked context it wraps
	/// past 65535.
	/// </summary>
	public ushort GetKillCount()
	{
		ushort count = 0;
		foreach(var kill in m_kill_counter)
		{
			if(kill.Value == null) continue;
			// Null entries are skipped.
			count += kill.Value.count;
		}
		return count;
	}

	/// <summary>
	/// Same total, but only for entries recorded with the given class.
	/// </summary>
	public ushort GetKillCount(ushort card_class)
	{
		ushort count = 0;
		foreach(var kill in m_kill_counter)
		{
			if(kill.Value == null) continue;
			if(kill.Value.card_class != card_class) continue;
			count += kill.Value.count;
		}
		return count;
	}

	/// <summary>
	/// One tally entry: the card, the class it had at its first kill, and how many kills were
	/// counted.
	/// </summary>
	public class KillInfo
	{
		public uint card_index;
		public ushort card_class;
		public ushort count;
	}

	/// <summary>
	/// Adds one kill for the card of the given player; null state, player or card instance records
	/// nothing.
	/// </summary>
	public void KillCounter(NPlayerStateInfo stateinfo)
	{
		if(stateinfo == null) return;
		if(stateinfo.m_Player == null) return;
		if(stateinfo.m_Player.CardInst == null) return;

		uint card_index = stateinfo.m_Player.CardInst.m_CardIndex;
		// The class is looked up from the current wave's troop and is 0 when the card is not in
		// it.
		ushort card_class = (ushort)GetClassPlayer(stateinfo.m_Player);

		KillInfo killinfo = null;
		// Entries are looked up by card index, the dictionary's key; a card keeps the class of its
		// first recorded kill.
		foreach(var kill in m_kill_counter)
		{
			if(kill.Value == null) continue;
			if(kill.Value.card_index != card_index) continue;

			killinfo = kill.Value;
			break;
		}

		// A first kill creates the entry under its card index; every later kill only raises the
		// count.
		if(killinfo == null)
		{
			killinfo = new KillInfo();
			killinfo.card_index = card_index;
			killinfo.card_class = card_class;
			m_kill_counter.Add(card_index,killinfo);
		}

		++killinfo.count;
	}

	/// <summary>
	/// True when the stage has a wave-clear cutscene and every non-zero card group it needs has a
	/// deck player. Story display matters only in Adventure and Story modes.
	/// </summary>
	private bool GetWaveClearCutScene()
	{
		if ( NStageInstance.sm_Instance == null ) return false;

		NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if ( stageData != null && stageData.m_WaveClearCutScene != null )
		{
			bool existCard = true;

			// In other modes, existCard starts true, so only the card groups decide the result.
			if ( NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode == NGameMode.Adventure ||
			   NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode == NGameMode.Story )
			{
				if ( NStageInstance.sm_Instance != null ) existCard = NStageInstance.sm_Instance.TryGameData.m_ShowStory;
			}

			if ( stageData.m_WaveClearCutScene.m_CardGroupList != null && stageData.m_WaveClearCutScene.m_CardGroupList.Length > 0 )
			{
				foreach ( int cardGroup in stageData.m_WaveClearCutScene.m_CardGroupList )
				{
					if ( cardGroup == 0 ) continue;
					if ( NDeckManager.sm_Instance.FindPlayerByCardGroup(cardGroup) == null )
					{
						existCard = false;
						break;
					}
				}
			}

			if ( existCard ) return true;
		}

		return false;
	}

	/// <summary>
	/// Starts the enemy spawn coroutine for the current mode. Modes not listed, and a missing enemy
	/// manager, spawn nothing.
	/// </summary>
	protected virtual void SpawnWave()
	{
		if ( NEnemyManager.sm_Instance == null ) return;

		switch ( GetGameMode() )
		{
			case NGameMode.Adventure:
			case NGameMode.CrystalDungeon:
			case NGameMode.Infinity:
			case NGameMode.Dragon:
			case NGameMode.Quest:
			case NGameMode.Event:
			case NGameMode.Raid:
			case NGameMode.Story:
				StartCoroutine(NEnemyManager.sm_Instance.SpawnWaveCo(0.0f, false, false));
				StartCoroutine(NEnemyManager.sm_Instance.SpawnTrapCo());
				// In the wave-based modes, traps always spawn, and after the first wave the deck
				// also gets its override for that wave.
				if ( NEnemyManager.sm_Instance.m_WaveIndex > 0 )
				{
					StartCoroutine(NDeckManager.sm_Instance.SpawnOverrideDeckCo(NEnemyManager.sm_Instance.m_WaveIndex));
				}
				break;
			case NGameMode.Invade:
				StartCoroutine(NEnemyManager.sm_Instance.SpawnInvadeWave());
				break;
			case NGameMode.GuildWar:
				StartCoroutine(NEnemyManager.sm_Instance.SpawnGuildWar());
				break;
			case NGameMode.DeathTemple:
				StartCoroutine(NEnemyManager.sm_Instance.SpawnSurvivalWave(0.0f));
				break;
			case NGameMode.RoadTrial:
				StartCoroutine(NEnemyManager.sm_Instance.SpawnRoadTrialWave());
				break;
			case NGameMode.Challenge:
			case NGameMode.PvPFriend:
				StartCoroutine(NEnemyManager.sm_Instance.SpawnChallengeWave());
				break;
			case NGameMode.GameView:
				StartCoroutine(NEnemyManager.sm_Instance.SpawnGameViewWave());
				break;
			case NGameMode.DailyDungeon:
				StartCoroutine(NEnemyManager.sm_Instance.SpawnWaveCo(0.0f, false, false));
				break;
		}
	}

	/// <summary>
	/// Each side applies the same AI lock duration.
	/// </summary>
	public void SetAiLockTime(float duration)
	{
		if ( NDeckManager.sm_Instance )
			NDeckManager.sm_Instance.SetAiLockTime(duration);
		if ( NEnemyManager.sm_Instance )
			NEnemyManager.sm_Instance.SetAiLockTime(duration);
	}

	public void ClearExpireBuffInst()
	{
		if ( NDeckManager.sm_Instance )
			NDeckManager.sm_Instance.ClearExpireBuffInst();
		if ( NEnemyManager.sm_Instance )
			NEnemyManager.sm_Instance.ClearExpireBuffInst();
	}

	/// <summary>
	/// exceptClearable is passed to both sides unchanged; OnGameState_BattleEnd passes true, and
	/// the other callers use the default false.
	/// </summary>
	public void ClearBuffInst(bool exceptClearable = false)
	{
		if ( NDeckManager.sm_Instance )
			NDeckManager.sm_Instance.ClearBuffInst(exceptClearable);
		if ( NEnemyManager.sm_Instance )
			NEnemyManager.sm_Instance.ClearBuffInst(exceptClearable);
	}

	virtual public void ClearAiAndUltimate(bool loackAi = false)
	{
		if ( NDeckManager.sm_Instance )
			NDeckManager.sm_Instance.ClearAiAndUltimate(loackAi);
		if ( NEnemyManager.sm_Instance )
			NEnemyManager.sm_Instance.ClearAiAndUltimate(loackAi);
	}

	virtual public void ClearUltimate()
	{
		if ( NDeckManager.sm_Instance )
			NDeckManager.sm_Instance.ClearUltimate();
		if ( NEnemyManager.sm_Instance )
			NEnemyManager.sm_Instance.ClearUltimate();
	}

	virtual public void ClearSkill()
	{
		if ( NDeckManager.sm_Instance )
			NDeckManager.sm_Instance.ClearSkill();
		if ( NEnemyManager.sm_Instance )
			NEnemyManager.sm_Instance.ClearSkill();
	}

	/// <summary>
	/// Gives every child of the spawn root an NcAutoDestruct, adding one if missing, with a 0.01 s
	/// life and a 0.5 s smooth destroy, so spawned effects fade out instead of vanishing at once.
	/// </summary>
	virtual public void ClearSpawnRoot()
	{
		GameObject spawnRoot = GetSpawnRoot();		
		if ( spawnRoot == null ) return;
		for ( int i = 0; i < spawnRoot.transform.childCount; ++i )
		{
			Transform childTransform = spawnRoot.transform.GetChild(i);

			NcAutoDestruct autoDestruct = childTransform.gameObject.GetComponent<NcAutoDestruct>();
			if ( autoDestruct == null )
			{
				autoDestruct = childTransform.gameObject.AddComponent<NcAutoDestruct>();
			}

			if ( autoDestruct != null )
			{
				// A component that already exists is reused with its timings overwritten.
				autoDestruct.m_fLifeTime = 0.01f;
				autoDestruct.m_fSmoothDestroyTime = 0.5f;
			}
		}
	}

	/// <summary>
	/// Moves the children of the out-spawn root under the spawn root; nothing happens unless both
	/// roots exist.
	/// </summary>
	virtual public void OutSpawnToSpawn()
	{
		GameObject spawnRoot = GetSpawnRoot();
		GameObject outSpawnRoot = GetOutSpawnRoot();

		if ( spawnRoot != null && outSpawnRoot != null )
		{
			for ( int i = 0; i < outSpawnRoot.transform.childCount; ++i )
			{
				Transform childTransform = outSpawnRoot.transform.GetChild(i);
				if ( childTransform != null )
				{
					childTransform.parent = spawnRoot.transform;
				}
			}

			// DetachChildren then leaves the out-spawn root with no children.
			outSpawnRoot.transform.DetachChildren();
		}
	}

	#region PlayTime
	/// <summary>
	/// Converts the battle clock; 125.5 seconds becomes 2 minutes 5.5 seconds.
	/// </summary>
	public TimeSpan GetPlayTime()
	{
		return TimeSpan.FromSeconds (m_fPlayTime);
	}
	#endregion PlayTime

	public void SetOutlineSystem(bool active, Color outlineColor, LayerMask layer)
	{
	}

	/// <summary>
	/// True as soon as any player on either side is syncing an ultimate; the deck side is checked
	/// first.
	/// </summary>
	public bool IsUltimatePlaying()
	{
		if ( NDeckManager.sm_Instance != null && NDeckManager.sm_Instance.m_PlayerList != null )
		{
			for ( int i = 0; i < NDeckManager.sm_Instance.m_PlayerList.Count; ++ i )
			{
				NPlayerStateInfo playerState = NDeckManager.sm_Instance.m_PlayerList[i];
				if ( playerState != null && playerState.m_Player != null && playerState.m_Player.m_Ai.IsUltimateSkillSync() ) return true;
			}
		}

		if ( NEnemyManager.sm_Instance != null && NEnemyManager.sm_Instance.m_PlayerList != null )
		{
			for ( int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; ++ i )
			{
				NPlayerStateInfo playerState = NEnemyManager.sm_Instance.m_PlayerList[i];
				if ( playerState != null && playerState.m_Player != null && playerState.m_Player.m_Ai.IsUltimateSkillSync() ) return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Turns off physics collisions within and between the two player layers, so heroes pass
	/// through each other physically and overlaps are handled by the position pushes in
	/// Update_IntersectHero.
	/// </summary>
	public void SetIgnoreLayerCollision()
	{
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Player"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("EnemyPlayer"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyPlayer"), LayerMask.NameToLayer("EnemyPlayer"), true);
	}

	/// <summary>
	/// Returns the first player syncing an ultimate, preferring the deck side; null when nobody is.
	/// </summary>
	public NPlayer FindUseUltimateSkillPlayer()
	{
		if ( NDeckManager.sm_Instance != null )
		{
			for ( int i = 0; i < NDeckManager.sm_Instance.m_PlayerList.Count; ++ i )
			{
				NPlayer player = NDeckManager.sm_Instance.m_PlayerList[i].m_Player;
				if ( player.m_Ai.IsUltimateSkillSync() ) return player;
			}
		}

		if ( NEnemyManager.sm_Instance != null )
		{
			for ( int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; ++ i )
			{
				NPlayer player = NEnemyManager.sm_Instance.m_PlayerList[i].m_Player;
				if ( player.m_Ai.IsUltimateSkillSync() ) return player;
			}
		}

		return null;
	}

	/// <summary>
	/// Passes the recover flag to every player on both sides.
	/// </summary>
	public void SetLightShader(bool recover)
	{
		if ( NDeckManager.sm_Instance != null )
		{
			foreach ( NPlayerStateInfo playerStateInfo in NDeckManager.sm_Instance.m_PlayerList )
			{
				if ( playerStateInfo.m_Player != null ) playerStateInfo.m_Player.SetLightShader(recover);
			}
		}
		
		if ( NEnemyManager.sm_Instance != null )
		{
			foreach ( NPlayerStateInfo playerStateInfo in NEnemyManager.sm_Instance.m_PlayerList )
			{
				if ( playerStateInfo.m_Player != null ) playerStateInfo.m_Player.SetLightShader(recover);
			}
		}
	}

	/// <summary>
	/// Returns the chapter number as a float, or 0 without stage data.
	/// </summary>
	public float GetStageFactorByGameMode()
	{
		int stageNumber = 0;
		NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if (stageData != null)
		{
			stageNumber = (int)stageData.m_Chapter;
		}
		
		return stageNumber;
	}

	public float GetStageDifficultByGameMode()
	{		
		int difficult = 0;	

		NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if (stageData != null)
		{
			// Difficulty is offset by one, so the lowest level gives 1 and 0 means no stage data.
			difficult = (int)stageData.m_LevelOfDifficulty + 1;
		}

		return difficult;
	}

}
