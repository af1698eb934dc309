/*
 * Runs the battle's tactical command overlay as a mode machine that moves from closed to hero
 * choice, then action choice, then target, move or hold picks. Hero taps, skill picks and ground
 * clicks enter through OpenTacticalModeForPlayer, OpenTacticalModeForSkill and SwitchTacticalMode,
 * and all three end in SetTacticalMode. Each mode change sets the session time scale, re-aims the
 * camera at a chase list, fades or rim-lights characters, swaps tweened captions, and rebuilds
 * per-character widgets under the UI camera. A tactical time budget drains in real time while a
 * mode is open and refills while closed. Confirmed commands go through ReserveSkill into the
 * hero's AI, and line effects join each hero to its queued target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NTacticalSystemGui : MonoBehaviour
{
	/// <summary>
	/// Modes of the overlay. Only Select_None counts as closed, both for IsOpenTacticalSystem and
	/// for whether Update drains or refills the time budget.
	/// </summary>
	public enum NTacticalMode
	{
		Select_None,
		Select_Hero,
		Select_Action,
		Select_Target,
		Select_Move,
		Select_Hold
	}

	/// <summary>
	/// One line effect drawn from a hero to its queued target or move point. m_Player acts as the
	/// key: AddTargetConnect removes any earlier entry for the same player first, so the list holds
	/// at most one entry per player.
	/// </summary>
	public class NTargetConnectInfo
	{
		public NPlayer m_Player;

		public NSkillData m_SkillData;

		public NPlayer m_TargetPlayer;

		public GameObject m_EffObj;
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; other components reach the live overlay through it,
	/// and the last instance to wake overwrites it.
	/// </summary>
	public static NTacticalSystemGui sm_Instance;

	/// <summary>
	/// Written only inside SetTacticalMode, and always at the end of a branch, so each branch can
	/// still read the old mode as prevMode; the Select_Hero branch can return early and leave it
	/// unchanged.
	/// </summary>
	protected NTacticalSystemGui.NTacticalMode m_TacticalMode;

	/// <summary>
	/// Hero whose command is being built. Entering Select_None or Select_Hero resets it to null,
	/// and the public setter lets other code set it directly.
	/// </summary>
	private NPlayer m_SelectedPlayer;

	/// <summary>
	/// Set by OpenTacticalModeForSkill and cleared when entering Select_None, Select_Hero or
	/// Select_Action, so a skill only survives into Target mode.
	/// </summary>
	private NSkillData m_SelectedSkill;

	public float m_CaptionMoveDist;

	public float m_LightFactor;

	public float m_FadeTime;

	public GameObject m_TacticalCommandPrefab;

	public GameObject m_TacticalSelectPrefab;

	public GameObject m_TacticalReservePrefab;

	protected NMainCamera m_MainCamera;

	public Transform m_SelectInitObj;

	public GameObject m_SelectHeroCaptionObj;

	public TweenAlpha m_TwAlphaSelectHero;

	public TweenPosition m_TwPosSelectHero;

	public GameObject m_SelectActionCaptionObj;

	public TweenAlpha m_TwAlphaSelectAction;

	public TweenPosition m_TwPosSelectAction;

	public GameObject m_SelectTargetCaptionObj;

	public TweenAlpha m_TwAlphaSelectTarget;

	public TweenPosition m_TwPosSelectTarget;

	public GameObject m_SelectPositionCaptionObj;

	public TweenAlpha m_TwAlphaSelectPosition;

	public TweenPosition m_TwPosSelectPosition;

	public GameObject m_LimitedCaptionObj;

	public TweenAlpha m_TwAlphaLimited;

	public GameObject m_DeckInfoFrame;

	public TweenAlpha m_TwAlphaDeckInfoFrame;

	public TweenPosition m_TwPosDeckInfoFrame;

	private Vector3 m_DeckInfoFrameInitPos;

	private Vector2 m_DeltaPos;

	public GameObject m_PickDeckEff;

	public GameObject m_PickEnemyEff;

	public GameObject m_PickMoveEff;

	public GameObject m_PickSkillEff;

	public GameObject m_TargetConnectEff;

	public GameObject m_RangeAttackEff;

	private List<GameObject> m_SelectedEffList;

	/// <summary>
	/// Characters switched to the fade shader by SetDisappear; ClearDisappear restores each one's
	/// shader and empties the list, so it must be cleared before a new set is faded.
	/// </summary>
	private List<NPlayer> m_DisappearList;

	/// <summary>
	/// Live range-ring effect around the selected hero, created by SetRangeAttack and handed to
	/// ClearRangeAttack for removal.
	/// </summary>
	private GameObject m_RangeAttack;

	public Vector3 m_OrbitRotation;

	public Vector3 m_CamOffset;

	public float m_CamAddDistance;

	/// <summary>
	/// Set after an instant skill reservation so the next Hero or Action transition leaves the
	/// camera where it is; that transition resets it to false.
	/// </summary>
	private bool m_SkipCameraPresent;

	/// <summary>
	/// Assigned to NSession.TimeScale when Hero, Action or Target mode is entered; nothing in this
	/// class writes it, so it keeps its default of zero.
	/// </summary>
	private float m_CommandModeTimeScale;

	public Color m_SelectHeroColor;

	public Color m_TargetHeroColor;

	public Color m_TargetEnemyColor;

	public LayerMask m_UserLayer;

	public LayerMask m_EnemyLayer;

	private List<NTacticalCommandGui> m_TacticalCommandGuiList;

	private List<NTacticalSelectGui> m_TacticalSelectGuiList;

	private List<NTacticalReserveGui> m_TacticalReserveGuiList;

	private List<NTacticalSystemGui.NTargetConnectInfo> m_TargetConnectInfoList;

	/// <summary>
	/// Camera position, target and screen safe area captured when leaving Select_None for Hero or
	/// Action, and put back by the Select_None branch.
	/// </summary>
	private Vector3 m_LastCamPos;

	private Vector3 m_LastCamTar;

	private float m_LastCamSafe;

	/// <summary>
	/// Screen safe area applied to the camera while the overlay is open; the previous value is
	/// saved in m_LastCamSafe first.
	/// </summary>
	public float m_TacticalCamSafe;

	/// <summary>
	/// Camera speed used in None, Hero and Target transitions; Action, Move and Hold use
	/// m_AddCamSpeedAction instead.
	/// </summary>
	public float m_AddCamSpeed = 20f;

	public float m_AddCamSpeedAction = 1f;

	/// <summary>
	/// Remaining tactical budget in seconds, kept in [0, TACTICAL_TIME] by Update and reset to full
	/// in Start.
	/// </summary>
	private float m_TacticalTime;

	public UISlider m_TacticalTimeSlider;

	/// <summary>
	/// Minimum budget needed to enter Select_Hero. For example, with 5 needed and 3.2 left the Hero
	/// branch logs the wait message with 1.8 and does not open.
	/// </summary>
	public float m_NeedTacticalTimeForOpen;

	/// <summary>
	/// Delay before an incoming caption starts its tween, so the outgoing caption (started with no
	/// delay) fades first.
	/// </summary>
	private float m_ShowSelectDelayTime = 0.4f;

	public NTacticalSystemGui.NTacticalMode TacticalMode
	{
		get
		{
			return this.m_TacticalMode;
		}
	}

	public NPlayer SelectedPlayer
	{
		get
		{
			return this.m_SelectedPlayer;
		}
		set
		{
			this.m_SelectedPlayer = value;
		}
	}

	public NSkillData SelectedSkill
	{
		get
		{
			return this.m_SelectedSkill;
		}
	}

	/// <summary>
	/// Shared anchor for all four caption tweens; falls back to the origin when no anchor transform
	/// is assigned.
	/// </summary>
	private Vector3 m_SelectInitPos
	{
		get
		{
			return (!(this.m_SelectInitObj != null)) ? Vector3.zero : this.m_SelectInitObj.transform.localPosition;
		}
	}

	/// <summary>
	/// Exposes the live list itself, so changes made by callers act on this instance's bookkeeping.
	/// </summary>
	public List<NTacticalSystemGui.NTargetConnectInfo> TargetConnectInfoList
	{
		get
		{
			return this.m_TargetConnectInfoList;
		}
	}

	/// <summary>
	/// The setter does not clamp; Update clamps any value back into [0, TACTICAL_TIME] on the next
	/// frame.
	/// </summary>
	public float TacticalTime
	{
		get
		{
			return this.m_TacticalTime;
		}
		set
		{
			this.m_TacticalTime = value;
		}
	}

	/// <summary>
	/// Lists are created here rather than in Start so that calls arriving from other components'
	/// Start methods already find them non-null.
	/// </summary>
	private void Awake()
	{
		NTacticalSystemGui.sm_Instance = this;
		this.m_SelectedEffList = new List<GameObject>();
		this.m_DisappearList = new List<NPlayer>();
		this.m_TacticalCommandGuiList = new List<NTacticalCommandGui>();
		this.m_TacticalSelectGuiList = new List<NTacticalSelectGui>();
		this.m_TacticalReserveGuiList = new List<NTacticalReserveGui>();
		this.m_TargetConnectInfoList = new List<NTacticalSystemGui.NTargetConnectInfo>();
	}

	private void Start()
	{
		if (this.m_SelectHeroCaptionObj != null)
		{
			this.m_SelectHeroCaptionObj.SetActive(false);
		}
		if (this.m_SelectActionCaptionObj != null)
		{
			this.m_SelectActionCaptionObj.SetActive(false);
		}
		if (this.m_SelectTargetCaptionObj != null)
		{
			this.m_SelectTargetCaptionObj.SetActive(false);
		}
		if (this.m_SelectPositionCaptionObj != null)
		{
			this.m_SelectPositionCaptionObj.SetActive(false);
		}
		// Starts the limited caption's fade-out if it is already active; an inactive caption is
		// left untouched.
		this.ShowLimetedCaptionObj(false);
		// The budget starts full, so the first opening is never blocked by
		// m_NeedTacticalTimeForOpen.
		this.m_TacticalTime = NConstantsCS.DefineTactical.TACTICAL_TIME;
		this.FindMainCamera();
	}

	/// <summary>
	/// Clears the static reference so no component reaches a destroyed overlay through it.
	/// </summary>
	private void OnDestroy()
	{
		NTacticalSystemGui.sm_Instance = null;
	}

	/// <summary>
	/// Looks up the camera only once it is missing; SetTacticalMode calls this again if the camera
	/// was still unavailable when Start ran.
	/// </summary>
	private void FindMainCamera()
	{
		if (this.m_MainCamera == null)
		{
			this.m_MainCamera = NUtil.GetMainCameraSystem();
		}
	}

	/// <summary>
	/// Maintains the time budget with RealTime.deltaTime, which is unscaled, so the budget still
	/// drains while the session time scale is lowered for command mode.
	/// </summary>
	private void Update()
	{
		if (this.m_TacticalMode != NTacticalSystemGui.NTacticalMode.Select_None)
		{
			// While a tutorial is playing, the budget neither drains nor refills, because
			// returning here skips the drain and the refill sits in the other branch.
			if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
			{
				return;
			}
			// Example with a 10-second budget: 0.3 left and a 0.5 frame gives -0.2, which clamps
			// to 0, so the toggle below is switched off this frame.
			this.m_TacticalTime = Mathf.Clamp(this.m_TacticalTime - RealTime.deltaTime, 0f, NConstantsCS.DefineTactical.TACTICAL_TIME);
			if (this.m_TacticalTimeSlider != null)
			{
				this.m_TacticalTimeSlider.value = this.m_TacticalTime / NConstantsCS.DefineTactical.TACTICAL_TIME;
			}
			if (this.m_TacticalTime <= 0f && NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_TgTactical != null)
			{
				// Only the scene toggle is turned off here; the mode itself is not changed by this
				// method, so closing depends on whatever reacts to that toggle.
				NSceneGameRootGui.sm_Instance.m_TgTactical.value = false;
			}
		}
		else
		{
			// Refills at the same real-time rate while closed; a budget drained to 0 over 10
			// seconds needs 10 closed seconds to become full again.
			this.m_TacticalTime = Mathf.Clamp(this.m_TacticalTime + RealTime.deltaTime, 0f, NConstantsCS.DefineTactical.TACTICAL_TIME);
		}
	}

	/// <summary>
	/// Handles a tap on a character; what happens depends on the current mode, and taps on
	/// characters whose GetTeamFlag is not User are ignored everywhere except Target mode.
	/// </summary>
	public void OpenTacticalModeForPlayer(NPlayer nPlayer)
	{
		if (nPlayer == null)
		{
			return;
		}
		// Taps are dropped during cutscenes, outside BattleBegin, during an ultimate, or when the
		// deck is not alive; unlike SwitchTacticalMode, these guards leave an open mode unchanged.
		if (NCutSceneDirector.sm_Instance != null && NCutSceneDirector.sm_Instance.IsPlaying())
		{
			return;
		}
		if (NGameManager.sm_GameManager != null)
		{
			if (NGameManager.sm_GameManager.m_GameState != NGameState.NGameState_BattleBegin)
			{
				return;
			}
			if (NGameManager.sm_GameManager.IsUltimatePlaying())
			{
				return;
			}
		}
		if (NDeckManager.sm_Instance != null && !NDeckManager.sm_Instance.IsAlive())
		{
			return;
		}
		// From closed, tapping an own hero goes straight to Select_Action and skips Select_Hero,
		// along with the time-budget check that only the Hero branch makes.
		if (this.m_TacticalMode == NTacticalSystemGui.NTacticalMode.Select_None)
		{
			if (nPlayer.GetTeamFlag() != NTeamFlag.User)
			{
				return;
			}
			this.m_SelectedPlayer = nPlayer;
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Action);
		}
		else if (this.m_TacticalMode == NTacticalSystemGui.NTacticalMode.Select_Hero)
		{
			if (nPlayer.GetTeamFlag() != NTeamFlag.User)
			{
				// Logs the permission message only when the player's TeamFlag property says User
				// while GetTeamFlag reports something else; otherwise the tap is silently ignored.
				if (nPlayer.TeamFlag == NTeamFlag.User)
				{
					NGameManager.sm_GameManager.AddGameLog(NUtil.Localize("Message_SkillPermission_State"));
				}
				return;
			}
			this.m_SelectedPlayer = nPlayer;
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Action);
		}
		else if (this.m_TacticalMode == NTacticalSystemGui.NTacticalMode.Select_Action)
		{
			if (nPlayer.GetTeamFlag() != NTeamFlag.User)
			{
				return;
			}
			// Re-tapping the hero already in Action mode does nothing; tapping another own hero
			// rebuilds Action mode around the new one.
			if (this.m_SelectedPlayer != nPlayer)
			{
				this.m_SelectedPlayer = nPlayer;
				this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Action);
			}
		}
		else if (this.m_TacticalMode == NTacticalSystemGui.NTacticalMode.Select_Target)
		{
			// In Target mode the tapped character is checked against the skill's apply type.
			// Example: an Enemy skill tapped on an ally leaves flag false, so nothing is reserved,
			// but the mode still returns to Select_Hero.
			bool flag = false;
			if (this.m_SelectedSkill != null)
			{
				switch (this.m_SelectedSkill.m_ApplyType)
				{
				case NApplyType.All:
					flag = true;
					break;
				case NApplyType.AllExcept:
					if (this.m_SelectedPlayer != nPlayer)
					{
						flag = true;
					}
					break;
				case NApplyType.Team:
					if (this.m_SelectedPlayer.GetTeamFlag() == nPlayer.GetTeamFlag())
					{
						flag = true;
					}
					break;
				case NApplyType.Self:
					if (this.m_SelectedPlayer == nPlayer)
					{
						flag = true;
					}
					break;
				case NApplyType.Enemy:
					if (this.m_SelectedPlayer.GetTeamFlag() != nPlayer.GetTeamFlag())
					{
						flag = true;
					}
					break;
				// Apply types without their own case, such as TeamAll or TeamDeath, accept any
				// tapped character.
				default:
					flag = true;
					break;
				}
				if (flag)
				{
					this.ReserveSkill(this.m_SelectedPlayer, this.m_SelectedSkill, nPlayer, false, nPlayer.transform.position);
				}
			}
			// Reached whether or not a reservation was made, and also when no skill is selected,
			// so any tap in Target mode ends the pick.
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Hero);
		}
	}

	/// <summary>
	/// Handles a skill pick for the selected hero. Skills that need no target are reserved at once;
	/// the rest move the overlay into Target mode.
	/// </summary>
	public void OpenTacticalModeForSkill(NSkillData nSkill)
	{
		if (nSkill == null)
		{
			return;
		}
		if (NCutSceneDirector.sm_Instance != null && NCutSceneDirector.sm_Instance.IsPlaying())
		{
			return;
		}
		if (NGameManager.sm_GameManager != null)
		{
			if (NGameManager.sm_GameManager.m_GameState != NGameState.NGameState_BattleBegin)
			{
				return;
			}
			if (NGameManager.sm_GameManager.IsUltimatePlaying())
			{
				return;
			}
		}
		if (NDeckManager.sm_Instance != null && !NDeckManager.sm_Instance.IsAlive())
		{
			return;
		}
		// Stored before any mode change because the Select_Target branch of SetTacticalMode reads
		// it and closes the overlay when it is null.
		this.m_SelectedSkill = nSkill;
		bool flag = false;
		NPlayer selfPlayer = null;
		// Defaults to the selected hero's position, or to the origin if no hero is selected; this
		// point becomes the reservation spot for instant skills.
		Vector3 position = Vector3.zero;
		if (this.m_SelectedPlayer != null)
		{
			position = this.m_SelectedPlayer.transform.position;
		}
		if (nSkill.m_ApplyType == NApplyType.Self)
		{
			selfPlayer = this.m_SelectedPlayer;
		}
		// Self, TeamAll and EnemyAll skills need no pick unless they are spot-targeted. For
		// example, a TeamAll skill with ExplosionSpot targeting still goes to Target mode for a
		// ground click.
		if (nSkill.m_ApplyType == NApplyType.Self || nSkill.m_ApplyType == NApplyType.TeamAll || nSkill.m_ApplyType == NApplyType.EnemyAll)
		{
			if (nSkill.m_TargetingType != NTargetingType.ExplosionSpot && nSkill.m_TargetingType != NTargetingType.ProjectileSpot && nSkill.m_TargetingType != NTargetingType.MeleeSpot)
			{
				flag = true;
			}
		}
		if (!flag && this.m_SelectedPlayer != null && this.m_SelectedPlayer.m_Ability != null)
		{
			// If the hero already carries an instance of this skill's self-buff with BuffPhase
			// above 1, the skill is reserved at once at that buff's target player, or at the
			// hero's position when the buff has no target.
			NBuffInstance nBuffInstance = this.m_SelectedPlayer.m_Ability.FindBuffInst(this.m_SelectedSkill.m_SelfBuffData, false);
			if (nBuffInstance != null && nBuffInstance.BuffPhase > 1)
			{
				selfPlayer = nBuffInstance.TargetPlayer;
				if (selfPlayer != null)
				{
					position = selfPlayer.transform.position;
				}
				flag = true;
			}
		}
		if (flag)
		{
			this.ReserveSkill(this.m_SelectedPlayer, this.m_SelectedSkill, selfPlayer, false, position);
			// Set after ReserveSkill so that the Select_Hero transition just below consumes it and
			// keeps the camera in place.
			this.m_SkipCameraPresent = true;
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Hero);
		}
		else if (this.m_TacticalMode != NTacticalSystemGui.NTacticalMode.Select_Target)
		{
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Target);
		}
	}

	/// <summary>
	/// Handles the tactical toggle and ground clicks; hitPos is the clicked world point. When any
	/// blocking condition holds, the overlay is forced shut and the toggle is turned off.
	/// </summary>
	public void SwitchTacticalMode(Vector3 hitPos)
	{
		bool flag = false;
		if (NCutSceneDirector.sm_Instance != null && NCutSceneDirector.sm_Instance.IsPlaying())
		{
			flag = true;
		}
		if (NGameManager.sm_GameManager != null)
		{
			if (NGameManager.sm_GameManager.m_GameState != NGameState.NGameState_BattleBegin)
			{
				flag = true;
			}
			if (NGameManager.sm_GameManager.IsUltimatePlaying())
			{
				flag = true;
			}
		}
		if (NDeckManager.sm_Instance != null && !NDeckManager.sm_Instance.IsAlive())
		{
			flag = true;
		}
		if (flag)
		{
			if (NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_TgTactical != null)
			{
				NSceneGameRootGui.sm_Instance.m_TgTactical.value = false;
			}
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_None);
			return;
		}
		// Closed and Hero toggle between each other, Action steps back to Hero, Target consumes
		// the click for spot skills, and Move or Hold issue the move order.
		switch (this.m_TacticalMode)
		{
		case NTacticalSystemGui.NTacticalMode.Select_None:
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Hero);
			break;
		case NTacticalSystemGui.NTacticalMode.Select_Hero:
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_None);
			break;
		case NTacticalSystemGui.NTacticalMode.Select_Action:
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Hero);
			break;
		case NTacticalSystemGui.NTacticalMode.Select_Target:
			// Only spot-targeted skills use the ground point. For other skills the click is
			// ignored and the overlay stays in Target mode waiting for a character tap.
			if (this.m_SelectedPlayer != null && this.m_SelectedSkill != null)
			{
				if (this.m_SelectedSkill.m_TargetingType == NTargetingType.ProjectileSpot || this.m_SelectedSkill.m_TargetingType == NTargetingType.ExplosionSpot || this.m_SelectedSkill.m_TargetingType == NTargetingType.MeleeSpot)
				{
					this.ReserveSkill(this.m_SelectedPlayer, this.m_SelectedSkill, null, true, hitPos);
					this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Hero);
				}
			}
			break;
		case NTacticalSystemGui.NTacticalMode.Select_Move:
		case NTacticalSystemGui.NTacticalMode.Select_Hold:
			if (this.m_SelectedPlayer != null)
			{
				// GetCommandEnableState is given the current m_SelectedSkill. When it passes,
				// queued actions are cancelled and a move to hitPos is set; Hold mode also queues
				// AiState_Hold to follow the move.
				if (this.m_SelectedPlayer.m_Ability != null && this.m_SelectedPlayer.m_Ability.GetCommandEnableState(this.m_SelectedSkill))
				{
					this.m_SelectedPlayer.m_Ai.ReserveCancel();
					this.m_SelectedPlayer.m_Ai.SetAiState_Move(hitPos);
					if (this.m_TacticalMode == NTacticalSystemGui.NTacticalMode.Select_Hold)
					{
						this.m_SelectedPlayer.m_Ai.SetAiState_Next(NAiState.AiState_Hold);
					}
				}
				// The move marker is spawned even when the order was refused, and the mode then
				// returns to Select_Hero either way.
				if (this.m_PickMoveEff != null)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_PickMoveEff);
					if (gameObject != null)
					{
						// Raised 0.1 on y so the marker sits just above the clicked surface.
						gameObject.transform.position = hitPos + new Vector3(0f, 0.1f, 0f);
						NZeroTimeUpdater nZeroTimeUpdater = gameObject.AddComponent<NZeroTimeUpdater>();
						if (nZeroTimeUpdater)
						{
							nZeroTimeUpdater.m_ForceActive = true;
							nZeroTimeUpdater.StartZeroTimeUpdater();
						}
					}
				}
			}
			this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Hero);
			break;
		}
	}

	/// <summary>
	/// Central state change. prevMode keeps the previous mode so the right caption can slide
	/// out and the next one slide in.
	/// </summary>
	public void SetTacticalMode(NTacticalSystemGui.NTacticalMode tacticalMode)
	{
		// Branches that fail a check call SetTacticalMode again and return at once, so the outer
		// call makes no further changes after the recursive one.
		NTacticalSystemGui.NTacticalMode prevMode = this.m_TacticalMode;
		if (this.m_MainCamera == null)
		{
			this.FindMainCamera();
		}
		switch (tacticalMode)
		{
		case NTacticalSystemGui.NTacticalMode.Select_None:
			// Closing restores the time scale from the game acceleration option and unpauses the
			// deck ability panel.
			NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
			if (NPanelDeckAbilityGuiDlg.sm_Instance)
			{
				NPanelDeckAbilityGuiDlg.sm_Instance.Pause = false;
			}
			// Closing tears down every widget, fade, highlight and range ring, including every
			// reserve widget and target line, which Hero mode instead rebuilds.
			this.ClearDisappear();
			this.ClearTacticalCommandGuiList();
			this.ClearTacticalSelectGuiList();
			this.ClearTacticalReserveGuiList();
			this.ClearTargetConnectInfoList();
			this.ClearPlayerHighlighter();
			this.ClearRangeAttack();
			if (NSceneGameRootGui.sm_Instance)
			{
				NSceneGameRootGui.sm_Instance.UnZoomDeckInfo();
			}
			if (NSceneGameRootGui.sm_Instance)
			{
				NSceneGameRootGui.sm_Instance.ShowDeckInfo(true);
			}
			if (NRealTurnGameManager.sm_RtInstance)
			{
				NRealTurnGameManager.sm_RtInstance.ShowCoverObjList(true);
			}
			if (NDeckManager.sm_Instance)
			{
				NDeckManager.sm_Instance.ShowDeckGauge(true);
			}
			// Gives the camera back a chase list of every living hero, plus living enemies only
			// when the state is BattleBegin.
			if (this.m_MainCamera != null && NGameManager.sm_GameManager != null && NEnemyManager.sm_Instance != null)
			{
				List<GameObject> chaseList = new List<GameObject>();
				if (NGameManager.sm_GameManager != null)
				{
					if (NDeckManager.sm_Instance != null)
					{
						foreach (NPlayerStateInfo heroInfo in NDeckManager.sm_Instance.m_PlayerList)
						{
							if (heroInfo != null && !heroInfo.m_Death)
							{
								if (!(heroInfo.m_Player == null))
								{
									chaseList.Add(heroInfo.m_Player.gameObject);
								}
							}
						}
					}
					if (NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin && NEnemyManager.sm_Instance != null)
					{
						foreach (NPlayerStateInfo enemyInfo in NEnemyManager.sm_Instance.m_PlayerList)
						{
							if (enemyInfo != null && !enemyInfo.m_Death && !(enemyInfo.m_Player == null))
							{
								chaseList.Add(enemyInfo.m_Player.gameObject);
							}
						}
					}
				}
				this.m_MainCamera.SetChaseList(chaseList);
				this.m_MainCamera.m_AddCameraSpeed = this.m_AddCamSpeed;
				// In BattleBegin the camera returns to chase mode after moving back to the pose
				// saved when the overlay opened; otherwise it moves back and then follows its
				// path.
				if (NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin)
				{
					this.m_MainCamera.SetCameraChase(true, this.m_MainCamera.CamEyeConstrainX, false);
					this.m_MainCamera.SetCameraMove(this.m_LastCamPos, this.m_LastCamTar, false, 0f);
					this.m_MainCamera.SetNextCameraState(NCameraState.CameraState_Chase);
				}
				else
				{
					this.m_MainCamera.SetCameraMove(this.m_LastCamPos, this.m_LastCamTar, false, 0f);
					this.m_MainCamera.SetNextCameraState(NCameraState.CameraState_PathChase);
				}
				// When a camera path exists, the base view direction is rebuilt from the path
				// point nearest the chased group's centre, so later yaw reads match the restored
				// view.
				if (this.m_MainCamera != null && this.m_MainCamera.CamPath != null)
				{
					Bounds elementsBounds = this.m_MainCamera.GetElementsBounds(this.m_MainCamera.ChaseList);
					Vector3 pathPos = this.m_MainCamera.GetPathPos(elementsBounds.center);
					this.m_MainCamera.BaseViewDirection = pathPos - elementsBounds.center;
				}
				this.m_MainCamera.m_ScreenSafeArea = this.m_LastCamSafe;
			}
			if (NGameManager.sm_GameManager != null)
			{
				NGameManager.sm_GameManager.ClearFadeScene();
			}
			// Only the caption of the mode being left is slid out; Select_None itself has no
			// caption.
			if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Hero)
			{
				this.ShowSelectHeroCaptionObj(false, 0f);
			}
			else if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Action)
			{
				this.ShowSelectActionCaptionObj(false, 0f);
			}
			else if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Target)
			{
				this.ShowSelectTargetCaptionObj(false, 0f);
			}
			else if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Move || prevMode == NTacticalSystemGui.NTacticalMode.Select_Hold)
			{
				this.ShowSelectPositionCaptionObj(false, 0f);
			}
			this.ShowLimetedCaptionObj(false);
			this.m_SelectedPlayer = null;
			this.m_SelectedSkill = null;
			this.m_TacticalMode = NTacticalSystemGui.NTacticalMode.Select_None;
			break;
		case NTacticalSystemGui.NTacticalMode.Select_Hero:
		{
			// Opening is refused while the budget is below the threshold; the mode is left
			// unchanged and the wait time is logged.
			if (this.m_TacticalTime < this.m_NeedTacticalTimeForOpen)
			{
				if (NGameManager.sm_GameManager != null)
				{
					NGameManager.sm_GameManager.AddGameLog(string.Format(NUtil.Localize("Format_Tactical_WaitForTime"), this.m_NeedTacticalTimeForOpen - this.m_TacticalTime));
				}
				return;
			}
			NSession.TimeScale = this.m_CommandModeTimeScale;
			// Living heroes with a scene object; this list drives the camera, the fade, the
			// selection widgets, the highlights, the reserve widgets and the target lines.
			List<GameObject> heroList = new List<GameObject>();
			if (NDeckManager.sm_Instance != null)
			{
				foreach (NPlayerStateInfo heroInfo in NDeckManager.sm_Instance.m_PlayerList)
				{
					if (!(heroInfo.m_Player == null))
					{
						if (!heroInfo.m_Death)
						{
							heroList.Add(heroInfo.m_Player.gameObject);
						}
					}
				}
			}
			this.ClearDisappear();
			this.ClearTacticalCommandGuiList();
			this.ClearPlayerHighlighter();
			this.ClearRangeAttack();
			if (NDeckManager.sm_Instance)
			{
				NDeckManager.sm_Instance.ShowDeckGauge(true);
			}
			if (NSceneGameRootGui.sm_Instance)
			{
				NSceneGameRootGui.sm_Instance.UnZoomDeckInfo();
			}
			if (NSceneGameRootGui.sm_Instance)
			{
				NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
			}
			if (NRealTurnGameManager.sm_RtInstance)
			{
				NRealTurnGameManager.sm_RtInstance.ShowCoverObjList(false);
			}
			if (this.m_SkipCameraPresent)
			{
				this.m_SkipCameraPresent = false;
			}
			else if (this.m_MainCamera != null)
			{
				// The camera pose is saved only on the first step out of Select_None, so coming
				// back to Hero from deeper modes keeps the pose saved when the overlay first
				// opened.
				if (prevMode == NTacticalSystemGui.NTacticalMode.Select_None)
				{
					// During a camera move, the move's start pose is saved instead of the
					// mid-flight position, so closing returns to where that move began.
					if (this.m_MainCamera.CameraState == NCameraState.CameraState_Move)
					{
						this.m_LastCamPos = this.m_MainCamera.CamMoveBeginPos;
						this.m_LastCamTar = this.m_MainCamera.CamTarMoveBeginPos;
					}
					else
					{
						this.m_LastCamPos = this.m_MainCamera.transform.position;
						this.m_LastCamTar = this.m_MainCamera.CamTarget.position;
					}
					this.m_LastCamSafe = this.m_MainCamera.m_ScreenSafeArea;
					this.m_MainCamera.m_ScreenSafeArea = this.m_TacticalCamSafe;
				}
				this.m_MainCamera.SetChaseList(heroList);
				// Frames the group. With a bounds centre at the origin and an offset of (0,1,0),
				// the target is (0,1,0); an orbit of (0,0,0) plus a base yaw of 90 turns
				// Vector3.back into (-1,0,0), and a chase distance of 8 plus an added 2 puts the
				// camera at (-10,1,0).
				Bounds elementsBounds = this.m_MainCamera.GetElementsBounds(this.m_MainCamera.ChaseList);
				Vector3 camTarget = elementsBounds.center + this.m_CamOffset;
				float chaseDistance = this.m_MainCamera.GetChaseDistance(elementsBounds) + this.m_CamAddDistance;
				Vector3 orbitRotation = this.m_OrbitRotation;
				orbitRotation.y += this.m_MainCamera.GetBaseViewDirectionYaw();
				Vector3 orbitDir = Quaternion.Euler(orbitRotation) * Vector3.back;
				this.m_MainCamera.m_AddCameraSpeed = this.m_AddCamSpeed;
				this.m_MainCamera.SetCameraChase(false, false, false);
				this.m_MainCamera.SetCameraMove(camTarget + orbitDir * chaseDistance, camTarget, false, 0f);
				this.m_MainCamera.SetNextCameraState(NCameraState.CameraState_Chase);
				// Stores the new view direction as destination minus target, so the next
				// GetBaseViewDirectionYaw builds on this framing rather than on the old one.
				this.m_MainCamera.BaseViewDirection = this.m_MainCamera.CamMoveDestPos - this.m_MainCamera.CamTarMoveDestPos;
			}
			if (NGameManager.sm_GameManager != null)
			{
				// Darkens the scene while leaving the listed heroes lit.
				NGameManager.sm_GameManager.SetFadeScene(0f, this.m_FadeTime, this.m_FadeTime, this.m_LightFactor, heroList);
			}
			// Each arrival swaps captions: the outgoing one starts at once, and the hero caption
			// follows after m_ShowSelectDelayTime. Arriving from closed shows it immediately,
			// along with the limited caption.
			if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Action)
			{
				this.ShowSelectActionCaptionObj(false, 0f);
				this.ShowSelectHeroCaptionObj(true, this.m_ShowSelectDelayTime);
			}
			else if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Target)
			{
				this.ShowSelectPositionCaptionObj(false, 0f);
				this.ShowSelectTargetCaptionObj(false, 0f);
				this.ShowSelectHeroCaptionObj(true, this.m_ShowSelectDelayTime);
			}
			else if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Move || prevMode == NTacticalSystemGui.NTacticalMode.Select_Hold)
			{
				this.ShowSelectPositionCaptionObj(false, 0f);
				this.ShowSelectHeroCaptionObj(true, this.m_ShowSelectDelayTime);
			}
			else
			{
				this.ShowSelectHeroCaptionObj(true, 0f);
				this.ShowLimetedCaptionObj(true);
			}
			// Rebuilds one selection widget per listed hero under the UI camera.
			this.ClearTacticalSelectGuiList();
			if (NGameManager.sm_GameManager != null && this.m_TacticalSelectPrefab != null)
			{
				foreach (GameObject heroObj in heroList)
				{
					if (!(heroObj == null))
					{
						GameObject selectGuiObj = NGuiBase.AddChild(NGameManager.sm_GameManager.m_UiCam.gameObject, this.m_TacticalSelectPrefab, false);
						if (selectGuiObj != null)
						{
							NTacticalSelectGui selectGui = selectGuiObj.GetComponent<NTacticalSelectGui>();
							if (selectGui != null)
							{
								selectGui.InitTacticalSelectGui(heroObj);
								this.m_TacticalSelectGuiList.Add(selectGui);
							}
						}
					}
				}
			}
			this.ClearPlayerHighlighter();
			this.SetPlayerHighlighter(heroList, this.m_SelectHeroColor);
			// Reserve widgets and target lines show each hero's queued orders. Target lines are
			// added only for heroes that do not already have one.
			this.UpdateTacticalReserveGui(heroList);
			this.UpdateTargetConnect(heroList);
			this.m_SelectedPlayer = null;
			this.m_SelectedSkill = null;
			this.m_TacticalMode = NTacticalSystemGui.NTacticalMode.Select_Hero;
			break;
		}
		case NTacticalSystemGui.NTacticalMode.Select_Action:
		{
			// Action mode needs a selected hero in the normal state; otherwise the whole overlay
			// closes.
			if (this.m_SelectedPlayer == null)
			{
				this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_None);
				return;
			}
			if (this.m_SelectedPlayer.m_PlayerState != NPlayerState.NPlayerState_Normal)
			{
				this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_None);
				return;
			}
			NSession.TimeScale = this.m_CommandModeTimeScale;
			List<GameObject> selectedList = new List<GameObject>();
			selectedList.Add(this.m_SelectedPlayer.gameObject);
			List<GameObject> enemyList = new List<GameObject>();
			if (NEnemyManager.sm_Instance != null)
			{
				foreach (NPlayerStateInfo enemyInfo in NEnemyManager.sm_Instance.m_PlayerList)
				{
					if (!(enemyInfo.m_Player == null))
					{
						if (!enemyInfo.m_Death)
						{
							enemyList.Add(enemyInfo.m_Player.gameObject);
						}
					}
				}
			}
			// Enemies are faded so that only the chosen hero stands out.
			this.SetDisappear(enemyList);
			// Selection widgets are only hidden here, not destroyed; the next
			// ClearTacticalSelectGuiList closes them.
			this.ShowTacticalSelectGuiList(false);
			// Removes only this hero's reserve widget, since its orders are about to be replaced.
			this.ClearTacticalReserveGuiList(this.m_SelectedPlayer.gameObject);
			this.ClearPlayerHighlighter();
			this.ClearRangeAttack();
			// The deck gauge is re-shown unless arriving from Hero mode.
			if (NDeckManager.sm_Instance && prevMode != NTacticalSystemGui.NTacticalMode.Select_Hero)
			{
				NDeckManager.sm_Instance.ShowDeckGauge(true);
			}
			if (NSceneGameRootGui.sm_Instance)
			{
				NSceneGameRootGui.sm_Instance.ZoomDeckInfo(this.m_SelectedPlayer);
			}
			if (NRealTurnGameManager.sm_RtInstance)
			{
				NRealTurnGameManager.sm_RtInstance.ShowCoverObjList(false);
			}
			if (this.m_SkipCameraPresent)
			{
				this.m_SkipCameraPresent = false;
			}
			else if (this.m_MainCamera != null && this.m_SelectedPlayer != null)
			{
				if (prevMode == NTacticalSystemGui.NTacticalMode.Select_None)
				{
					if (this.m_MainCamera.CameraState == NCameraState.CameraState_Move)
					{
						this.m_LastCamPos = this.m_MainCamera.CamMoveBeginPos;
						this.m_LastCamTar = this.m_MainCamera.CamTarMoveBeginPos;
					}
					else
					{
						this.m_LastCamPos = this.m_MainCamera.transform.position;
						this.m_LastCamTar = this.m_MainCamera.CamTarget.position;
					}
					this.m_LastCamSafe = this.m_MainCamera.m_ScreenSafeArea;
					this.m_MainCamera.m_ScreenSafeArea = this.m_TacticalCamSafe;
				}
				this.m_MainCamera.SetChaseList(selectedList);
				Bounds elementsBounds = this.m_MainCamera.GetElementsBounds(this.m_MainCamera.ChaseList);
				Vector3 camTarget = elementsBounds.center + this.m_CamOffset;
				float chaseDistance = this.m_MainCamera.GetChaseDistance(elementsBounds) + this.m_CamAddDistance;
				Vector3 orbitRotation = this.m_OrbitRotation;
				orbitRotation.y += this.m_MainCamera.GetBaseViewDirectionYaw();
				Vector3 orbitDir = Quaternion.Euler(orbitRotation) * Vector3.back;
				this.m_MainCamera.m_AddCameraSpeed = this.m_AddCamSpeedAction;
				this.m_MainCamera.SetCameraChase(false, false, false);
				this.m_MainCamera.SetCameraMove(camTarget + orbitDir * chaseDistance, camTarget, false, 0f);
				this.m_MainCamera.SetNextCameraState(NCameraState.CameraState_Chase);
			}
			// Rim-lights the chosen hero with the hero-selection colour.
			this.m_SelectedPlayer.SetRimColor(this.m_SelectHeroColor, false);
			if (NGameManager.sm_GameManager != null)
			{
				NGameManager.sm_GameManager.SetFadeScene(0f, this.m_FadeTime, this.m_FadeTime, this.m_LightFactor, selectedList);
			}
			if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Hero)
			{
				this.ShowSelectHeroCaptionObj(false, 0f);
				this.ShowSelectActionCaptionObj(true, this.m_ShowSelectDelayTime);
			}
			else if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Target)
			{
				this.ShowSelectTargetCaptionObj(false, 0f);
				this.ShowSelectActionCaptionObj(true, this.m_ShowSelectDelayTime);
			}
			else if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Move || prevMode == NTacticalSystemGui.NTacticalMode.Select_Hold)
			{
				this.ShowSelectPositionCaptionObj(false, 0f);
				this.ShowSelectActionCaptionObj(true, this.m_ShowSelectDelayTime);
			}
			else
			{
				this.ShowSelectActionCaptionObj(true, 0f);
			}
			// A single command widget is built for the chosen hero; FindTacticalCommandGui finds
			// it by the hero's GameObject.
			this.ClearTacticalCommandGuiList();
			if (NGameManager.sm_GameManager != null && this.m_TacticalCommandPrefab != null)
			{
				GameObject commandGuiObj = NGuiBase.AddChild(NGameManager.sm_GameManager.m_UiCam.gameObject, this.m_TacticalCommandPrefab, false);
				if (commandGuiObj != null)
				{
					NTacticalCommandGui commandGui = commandGuiObj.GetComponent<NTacticalCommandGui>();
					if (commandGui != null)
					{
						commandGui.SetPlayer(this.m_SelectedPlayer);
						this.m_TacticalCommandGuiList.Add(commandGui);
					}
				}
			}
			// Cleared so that each pass through Action mode needs a fresh skill pick.
			this.m_SelectedSkill = null;
			this.m_TacticalMode = NTacticalSystemGui.NTacticalMode.Select_Action;
			break;
		}
		case NTacticalSystemGui.NTacticalMode.Select_Target:
		{
			// Target mode needs both a hero and a skill; otherwise the whole overlay closes.
			if (this.m_SelectedSkill == null || this.m_SelectedPlayer == null)
			{
				this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_None);
				return;
			}
			this.UpdateTacticalActionDescGui(this.m_SelectedPlayer, this.m_SelectedSkill);
			// Drops the hero's previous target line because a new command is being chosen.
			this.ClearTargetConnectInfoList(this.m_SelectedPlayer);
			// Hidden command frames make ClearTacticalCommandGuiList destroy these widgets
			// outright instead of playing their close animation.
			foreach (NTacticalCommandGui commandGui in this.m_TacticalCommandGuiList)
			{
				if (commandGui != null && commandGui.m_CommandFrame != null)
				{
					commandGui.m_CommandFrame.SetActive(false);
				}
			}
			List<GameObject> targetList = new List<GameObject>();
			// Builds the candidate targets from the apply type. Enemy candidates are added only in
			// BattleBegin, TeamDeath takes dead heroes only, TeamDeathAny takes every hero with an
			// object, and None leaves the list empty.
			switch (this.m_SelectedSkill.m_ApplyType)
			{
			case NApplyType.None:
				break;
			case NApplyType.Self:
				targetList.Add(this.m_SelectedPlayer.gameObject);
				break;
			case NApplyType.Team:
			case NApplyType.TeamAll:
				if (NDeckManager.sm_Instance != null)
				{
					foreach (NPlayerStateInfo heroInfo in NDeckManager.sm_Instance.m_PlayerList)
					{
						if (!(heroInfo.m_Player == null))
						{
							if (!heroInfo.m_Death)
							{
								targetList.Add(heroInfo.m_Player.gameObject);
							}
						}
					}
				}
				break;
			case NApplyType.Enemy:
			case NApplyType.EnemyAll:
				if (NEnemyManager.sm_Instance != null && NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin)
				{
					foreach (NPlayerStateInfo enemyInfo in NEnemyManager.sm_Instance.m_PlayerList)
					{
						if (!(enemyInfo.m_Player == null))
						{
							if (!enemyInfo.m_Death)
							{
								targetList.Add(enemyInfo.m_Player.gameObject);
							}
						}
					}
				}
				break;
			case NApplyType.All:
				if (NDeckManager.sm_Instance != null)
				{
					foreach (NPlayerStateInfo heroInfo in NDeckManager.sm_Instance.m_PlayerList)
					{
						if (!(heroInfo.m_Player == null))
						{
							if (!heroInfo.m_Death)
							{
								targetList.Add(heroInfo.m_Player.gameObject);
							}
						}
					}
				}
				if (NEnemyManager.sm_Instance != null && NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin)
				{
					foreach (NPlayerStateInfo enemyInfo in NEnemyManager.sm_Instance.m_PlayerList)
					{
						if (!(enemyInfo.m_Player == null))
						{
							if (!enemyInfo.m_Death)
							{
								targetList.Add(enemyInfo.m_Player.gameObject);
							}
						}
					}
				}
				break;
			case NApplyType.AllExcept:
				if (NDeckManager.sm_Instance != null)
				{
					foreach (NPlayerStateInfo heroInfo in NDeckManager.sm_Instance.m_PlayerList)
					{
						if (!(heroInfo.m_Player == null))
						{
							if (!heroInfo.m_Death && heroInfo.m_Player != this.m_SelectedPlayer)
							{
								targetList.Add(heroInfo.m_Player.gameObject);
							}
						}
					}
				}
				if (NEnemyManager.sm_Instance != null && NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin)
				{
					foreach (NPlayerStateInfo enemyInfo in NEnemyManager.sm_Instance.m_PlayerList)
					{
						if (!(enemyInfo.m_Player == null))
						{
							if (!enemyInfo.m_Death && enemyInfo.m_Player != this.m_SelectedPlayer)
							{
								targetList.Add(enemyInfo.m_Player.gameObject);
							}
						}
					}
				}
				break;
			case NApplyType.TeamDeath:
				if (NDeckManager.sm_Instance != null)
				{
					foreach (NPlayerStateInfo heroInfo in NDeckManager.sm_Instance.m_PlayerList)
					{
						if (!(heroInfo.m_Player == null))
						{
							if (heroInfo.m_Death)
							{
								targetList.Add(heroInfo.m_Player.gameObject);
							}
						}
					}
				}
				break;
			case NApplyType.TeamDeathAny:
				if (NDeckManager.sm_Instance != null)
				{
					foreach (NPlayerStateInfo heroInfo in NDeckManager.sm_Instance.m_PlayerList)
					{
						if (!(heroInfo.m_Player == null))
						{
							targetList.Add(heroInfo.m_Player.gameObject);
						}
					}
				}
				break;
			}
			// An empty list is allowed only for apply type None. Otherwise the message is logged
			// and the overlay steps back to Action mode, where prevMode is still Action and the
			// action caption reappears with no delay.
			if (targetList.Count == 0 && this.m_SelectedSkill.m_ApplyType != NApplyType.None)
			{
				if (NGameManager.sm_GameManager)
				{
					NGameManager.sm_GameManager.AddGameLog(NUtil.Localize("Message_Skill_NoTarget"));
				}
				this.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Action);
				return;
			}
			NSession.TimeScale = this.m_CommandModeTimeScale;
			if (NRealTurnGameManager.sm_RtInstance)
			{
				NRealTurnGameManager.sm_RtInstance.ShowCoverObjList(false);
			}
			if (NGameManager.sm_GameManager != null)
			{
				NGameManager.sm_GameManager.SetFadeScene(0f, this.m_FadeTime, this.m_FadeTime, this.m_LightFactor, targetList);
			}
			if (this.m_MainCamera != null && this.m_SelectedPlayer != null)
			{
				// The camera chases the candidates plus the selected hero, placed from the hero's
				// position along the orbit direction and looking at the group's centre.
				this.m_MainCamera.SetChaseList(targetList);
				this.m_MainCamera.AddChaseObj(this.m_SelectedPlayer.gameObject);
				Bounds elementsBounds = this.m_MainCamera.GetElementsBounds(this.m_MainCamera.ChaseList);
				Vector3 camTarget = elementsBounds.center + this.m_CamOffset;
				float chaseDistance = this.m_MainCamera.GetChaseDistance(elementsBounds) + this.m_CamAddDistance;
				Vector3 orbitRotation = this.m_OrbitRotation;
				orbitRotation.y += this.m_MainCamera.GetBaseViewDirectionYaw();
				Vector3 orbitDir = Quaternion.Euler(orbitRotation) * Vector3.back;
				this.m_MainCamera.m_AddCameraSpeed = this.m_AddCamSpeed;
				this.m_MainCamera.SetCameraChase(true, false, false);
				this.m_MainCamera.SetCameraMove(this.m_SelectedPlayer.transform.position + orbitDir * chaseDistance, camTarget, true, 0f);
				this.m_MainCamera.SetNextCameraState(NCameraState.CameraState_Chase);
			}
			this.ClearTacticalSelectGuiList();
			// Spot-targeted skills pick a ground point, so only other skills get selection widgets
			// on their candidates.
			if (this.m_SelectedSkill != null && this.m_SelectedSkill.m_TargetingType != NTargetingType.ProjectileSpot && this.m_SelectedSkill.m_TargetingType != NTargetingType.ExplosionSpot && this.m_SelectedSkill.m_TargetingType != NTargetingType.MeleeSpot && NGameManager.sm_GameManager != null && this.m_TacticalSelectPrefab != null)
			{
				foreach (GameObject targetObj in targetList)
				{
					if (!(targetObj == null))
					{
						GameObject selectGuiObj = NGuiBase.AddChild(NGameManager.sm_GameManager.m_UiCam.gameObject, this.m_TacticalSelectPrefab, false);
						if (selectGuiObj != null)
						{
							NTacticalSelectGui selectGui = selectGuiObj.GetComponent<NTacticalSelectGui>();
							if (selectGui != null)
							{
								selectGui.InitTacticalSelectGui(targetObj);
								this.m_TacticalSelectGuiList.Add(selectGui);
							}
						}
					}
				}
			}
			// The range ring is also added to the camera's chase list for spot skills, so the
			// framing includes it.
			this.SetRangeAttack(this.m_SelectedPlayer, this.m_SelectedSkill);
			// Both managers fill fadeList given the candidates; the selected hero is then removed
			// so it never fades.
			List<GameObject> fadeList = new List<GameObject>();
			if (NDeckManager.sm_Instance)
			{
				NDeckManager.sm_Instance.SetPlayerObjectList(ref fadeList, true, targetList);
			}
			if (NEnemyManager.sm_Instance)
			{
				NEnemyManager.sm_Instance.SetPlayerObjectList(ref fadeList, true, targetList);
			}
			fadeList.Remove(this.m_SelectedPlayer.gameObject);
			this.SetDisappear(fadeList);
			this.ClearPlayerHighlighter();
			if (this.m_SelectedSkill != null && this.m_SelectedSkill.m_TargetingType != NTargetingType.ProjectileSpot && this.m_SelectedSkill.m_TargetingType != NTargetingType.ExplosionSpot && this.m_SelectedSkill.m_TargetingType != NTargetingType.MeleeSpot)
			{
				this.SetPlayerHighlighter(targetList);
			}
			// Arriving from Action mode, spot skills show the position caption and other skills
			// show the target caption; any other arrival shows the target caption at once.
			if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Action)
			{
				this.ShowSelectActionCaptionObj(false, 0f);
				if (this.m_SelectedSkill != null && (this.m_SelectedSkill.m_TargetingType == NTargetingType.ProjectileSpot || this.m_SelectedSkill.m_TargetingType == NTargetingType.ExplosionSpot || this.m_SelectedSkill.m_TargetingType == NTargetingType.MeleeSpot))
				{
					this.ShowSelectPositionCaptionObj(true, this.m_ShowSelectDelayTime);
				}
				else
				{
					this.ShowSelectTargetCaptionObj(true, this.m_ShowSelectDelayTime);
				}
			}
			else
			{
				this.ShowSelectTargetCaptionObj(true, 0f);
			}
			this.m_TacticalMode = NTacticalSystemGui.NTacticalMode.Select_Target;
			break;
		}
		// Move and Hold make no budget, time-scale or hero checks; the hero's old target line is
		// dropped and the camera frames the whole battlefield.
		case NTacticalSystemGui.NTacticalMode.Select_Move:
		case NTacticalSystemGui.NTacticalMode.Select_Hold:
			this.ClearTacticalSelectGuiList();
			this.ClearTacticalCommandGuiList();
			this.ClearTargetConnectInfoList(this.m_SelectedPlayer);
			if (this.m_MainCamera != null)
			{
				List<GameObject> chaseList = new List<GameObject>();
				if (NGameManager.sm_GameManager != null)
				{
					if (NDeckManager.sm_Instance != null)
					{
						foreach (NPlayerStateInfo heroInfo in NDeckManager.sm_Instance.m_PlayerList)
						{
							if (heroInfo != null && !heroInfo.m_Death)
							{
								if (!(heroInfo.m_Player == null))
								{
									chaseList.Add(heroInfo.m_Player.gameObject);
								}
							}
						}
					}
					if (NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin && NEnemyManager.sm_Instance != null)
					{
						foreach (NPlayerStateInfo enemyInfo in NEnemyManager.sm_Instance.m_PlayerList)
						{
							if (enemyInfo != null && !enemyInfo.m_Death && !(enemyInfo.m_Player == null))
							{
								chaseList.Add(enemyInfo.m_Player.gameObject);
							}
						}
					}
				}
				this.m_MainCamera.SetChaseList(chaseList);
				Bounds elementsBounds = this.m_MainCamera.GetElementsBounds(this.m_MainCamera.ChaseList);
				Vector3 camTarget = elementsBounds.center + this.m_CamOffset;
				float chaseDistance = this.m_MainCamera.GetChaseDistance(elementsBounds) + this.m_CamAddDistance;
				Vector3 orbitRotation = this.m_OrbitRotation;
				orbitRotation.y += this.m_MainCamera.GetBaseViewDirectionYaw();
				Vector3 orbitDir = Quaternion.Euler(orbitRotation) * Vector3.back;
				this.m_MainCamera.m_AddCameraSpeed = this.m_AddCamSpeedAction;
				this.m_MainCamera.SetCameraChase(false, false, false);
				this.m_MainCamera.SetCameraMove(camTarget + orbitDir * chaseDistance, camTarget, false, 0f);
				this.m_MainCamera.SetNextCameraState(NCameraState.CameraState_Chase);
			}
			if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Action)
			{
				this.ShowSelectActionCaptionObj(false, 0f);
				this.ShowSelectPositionCaptionObj(true, this.m_ShowSelectDelayTime);
			}
			else if (prevMode == NTacticalSystemGui.NTacticalMode.Select_Hero)
			{
				this.ShowSelectHeroCaptionObj(false, 0f);
				this.ShowSelectPositionCaptionObj(true, this.m_ShowSelectDelayTime);
			}
			else
			{
				this.ShowSelectPositionCaptionObj(true, 0f);
			}
			// Stores which of the two was asked for; SwitchTacticalMode queues the hold only in
			// Select_Hold.
			if (tacticalMode == NTacticalSystemGui.NTacticalMode.Select_Move)
			{
				this.m_TacticalMode = NTacticalSystemGui.NTacticalMode.Select_Move;
			}
			else
			{
				this.m_TacticalMode = NTacticalSystemGui.NTacticalMode.Select_Hold;
			}
			break;
		}
	}

	/// <summary>
	/// Widgets whose command frame is already hidden are destroyed at once; the rest play a close
	/// over 0.4 seconds. The list is emptied either way.
	/// </summary>
	private void ClearTacticalCommandGuiList()
	{
		foreach (NTacticalCommandGui current in this.m_TacticalCommandGuiList)
		{
			if (!(current == null))
			{
				if (current.m_CommandFrame != null && !current.m_CommandFrame.activeSelf)
				{
					UnityEngine.Object.Destroy(current.gameObject);
				}
				else
				{
					current.CloseTacticalCommand(0.4f);
				}
			}
		}
		this.m_TacticalCommandGuiList.Clear();
	}

	/// <summary>
	/// Returns the first selection widget whose player's card data has the given card group, or
	/// null when none match.
	/// </summary>
	public NTacticalSelectGui FindTacticalSelectGuiByCardGroup(int cardGroup)
	{
		foreach (NTacticalSelectGui current in this.m_TacticalSelectGuiList)
		{
			if (!(current == null))
			{
				if (!(current.Player == null))
				{
					if (current.Player.CardInst.CardData.m_CardGroup == cardGroup)
					{
						return current;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Each widget is asked to close itself and then forgotten; the list is emptied even if closing
	/// takes longer.
	/// </summary>
	private void ClearTacticalSelectGuiList()
	{
		foreach (NTacticalSelectGui current in this.m_TacticalSelectGuiList)
		{
			if (!(current == null))
			{
				current.CloseTacticalSelect();
			}
		}
		this.m_TacticalSelectGuiList.Clear();
	}

	private void ShowTacticalSelectGuiList(bool show)
	{
		foreach (NTacticalSelectGui current in this.m_TacticalSelectGuiList)
		{
			if (!(current == null))
			{
				current.ShowIndicate(show);
			}
		}
	}

	/// <summary>
	/// Destroys every reserve widget and empties the list.
	/// </summary>
	private void ClearTacticalReserveGuiList()
	{
		foreach (NTacticalReserveGui current in this.m_TacticalReserveGuiList)
		{
			if (!(current == null))
			{
				UnityEngine.Object.Destroy(current.gameObject);
			}
		}
		this.m_TacticalReserveGuiList.Clear();
	}

	/// <summary>
	/// Removes only the first widget attached to deckObj; returning right after RemoveAt keeps the
	/// loop index valid.
	/// </summary>
	private void ClearTacticalReserveGuiList(GameObject deckObj)
	{
		for (int i = 0; i < this.m_TacticalReserveGuiList.Count; i++)
		{
			if (!(this.m_TacticalReserveGuiList[i] == null))
			{
				if (!(this.m_TacticalReserveGuiList[i].m_AttachObj != deckObj))
				{
					UnityEngine.Object.Destroy(this.m_TacticalReserveGuiList[i].gameObject);
					this.m_TacticalReserveGuiList.RemoveAt(i);
					return;
				}
			}
		}
	}

	private void UpdateTacticalActionDescGui(NPlayer nPlayer, NSkillData nSkill)
	{
		if (nPlayer == null)
		{
			return;
		}
		if (nSkill == null)
		{
			return;
		}
	}

	/// <summary>
	/// Adds a reserve widget only for a hero that is moving or has queued skills. It reads the UI
	/// camera without its own check, so callers must first confirm the manager, the UI camera and
	/// the prefab, as UpdateTacticalReserveGui does.
	/// </summary>
	private void AddTacticalReserveGui(GameObject deckObj)
	{
		NPlayer player = deckObj.GetComponent<NPlayer>();
		if (player == null || player.m_Ai == null)
		{
			return;
		}
		if (player.m_Ai.AiState != NAiState.AiState_Move && player.m_Ai.SkillReserveInfoList.Count == 0)
		{
			return;
		}
		GameObject reserveGuiObj = NGuiBase.AddChild(NGameManager.sm_GameManager.m_UiCam.gameObject, this.m_TacticalReservePrefab, false);
		if (reserveGuiObj != null)
		{
			NTacticalReserveGui reserveGui = reserveGuiObj.GetComponent<NTacticalReserveGui>();
			if (reserveGui != null)
			{
				reserveGui.InitTacticalReserve(player);
				this.m_TacticalReserveGuiList.Add(reserveGui);
			}
		}
	}

	/// <summary>
	/// Throws away every reserve widget and rebuilds them for the given heroes, doing nothing when
	/// the prefab or UI camera is unavailable.
	/// </summary>
	private void UpdateTacticalReserveGui(List<GameObject> deckObjList)
	{
		if (this.m_TacticalReservePrefab == null || NGameManager.sm_GameManager == null || NGameManager.sm_GameManager.m_UiCam == null)
		{
			return;
		}
		this.ClearTacticalReserveGuiList();
		foreach (GameObject current in deckObjList)
		{
			if (!(current == null))
			{
				this.AddTacticalReserveGui(current);
			}
		}
	}

	/// <summary>
	/// Adds target lines for heroes that do not already have one. A moving hero gets a line to its
	/// move destination; otherwise each qualifying queued skill adds a line, and because
	/// AddTargetConnect replaces per player, only the last qualifying skill's line remains.
	/// </summary>
	private void UpdateTargetConnect(List<GameObject> deckObjList)
	{
		foreach (GameObject deckObj in deckObjList)
		{
			if (!(deckObj == null))
			{
				NPlayer player = deckObj.GetComponent<NPlayer>();
				if (!(player == null))
				{
					if (!(player.m_Ai == null))
					{
						NTacticalSystemGui.NTargetConnectInfo nTargetConnectInfo = this.FindTargetConnectInfoList(player);
						if (nTargetConnectInfo == null)
						{
							// Falls back to the hero's own position when the move state has no
							// info, which gives a zero-length line.
							if (player.m_Ai.AiState == NAiState.AiState_Move)
							{
								Vector3 position = player.transform.position;
								NAiBase.NAiStateInfo aiStateInfo = player.m_Ai.GetAiStateInfo(NAiState.AiState_Move);
								if (aiStateInfo != null)
								{
									position = aiStateInfo.m_TarMovePos;
								}
								this.AddTargetConnect(player, null, null, position);
							}
							else
							{
								foreach (NAiBase.NSkillReserveInfo reserveInfo in player.m_Ai.SkillReserveInfoList)
								{
									if (reserveInfo != null)
									{
										if (reserveInfo.m_ReserveSkillData.m_ApplyType != NApplyType.Self)
										{
											// Self skills get no line, and TeamAll or EnemyAll
											// skills get one only when spot-targeted, since only
											// those have a specific point.
											if ((reserveInfo.m_ReserveSkillData.m_ApplyType != NApplyType.TeamAll && reserveInfo.m_ReserveSkillData.m_ApplyType != NApplyType.EnemyAll) || reserveInfo.m_ReserveSkillData.m_TargetingType == NTargetingType.ExplosionSpot || reserveInfo.m_ReserveSkillData.m_TargetingType == NTargetingType.ProjectileSpot || reserveInfo.m_ReserveSkillData.m_TargetingType == NTargetingType.MeleeSpot)
											{
												Vector3 targetPos = reserveInfo.m_TarPos;
												// A live target object's current position wins over
												// the stored reservation point.
												if (reserveInfo.ReserveTargetObj != null)
												{
													targetPos = reserveInfo.ReserveTargetObj.transform.position;
												}
												this.AddTargetConnect(player, reserveInfo.ReserveTargetObj, reserveInfo.m_ReserveSkillData, targetPos);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Looks up the command widget attached to the given hero; returns null for a null hero or when
	/// no widget matches.
	/// </summary>
	public NTacticalCommandGui FindTacticalCommandGui(NPlayer selectedPlayer)
	{
		if (selectedPlayer == null)
		{
			return null;
		}
		return this.m_TacticalCommandGuiList.Find((NTacticalCommandGui commandGui) => commandGui.m_AttachObj == selectedPlayer.gameObject);
	}

	/// <summary>
	/// Restores the original shader on each faded character and empties the list.
	/// </summary>
	private void ClearDisappear()
	{
		foreach (NPlayer current in this.m_DisappearList)
		{
			if (!(current == null))
			{
				current.RecoverShader();
			}
		}
		this.m_DisappearList.Clear();
	}

	/// <summary>
	/// Replaces the faded set. Every character is recorded even when NConstants is missing and no
	/// fade shader is applied, so ClearDisappear still calls RecoverShader on it.
	/// </summary>
	private void SetDisappear(List<GameObject> playerList)
	{
		this.ClearDisappear();
		foreach (GameObject current in playerList)
		{
			if (current == null)
			{
				continue;
			}
			NPlayer component = current.GetComponent<NPlayer>();
			if (component == null)
			{
				continue;
			}
			if (NConstants.sm_Instance)
			{
				component.SetFadeShader();
			}
			this.m_DisappearList.Add(component);
		}
	}

	/// <summary>
	/// Showing activates the caption and fades it in; hiding fades an active caption out.
	/// OnNotify_LimitedCaption deactivates it after a fade-out.
	/// </summary>
	private void ShowLimetedCaptionObj(bool show)
	{
		if (this.m_LimitedCaptionObj == null)
		{
			return;
		}
		if (show && !this.m_LimitedCaptionObj.activeSelf)
		{
			this.m_LimitedCaptionObj.SetActive(true);
		}
		if (!this.m_LimitedCaptionObj.activeSelf)
		{
			return;
		}
		if (this.m_TwAlphaLimited != null)
		{
			this.m_TwAlphaLimited.from = ((!show) ? 1f : 0f);
			this.m_TwAlphaLimited.to = ((!show) ? 0f : 1f);
			this.m_TwAlphaLimited.tweenFactor = 0f;
			this.m_TwAlphaLimited.enabled = true;
		}
	}

	/// <summary>
	/// Showing slides the caption down onto the anchor while fading in, and hiding slides it
	/// further down while fading out. With an anchor y of 100 and a distance of 20: show goes
	/// 120→100, hide goes 100→80.
	/// </summary>
	private void ShowSelectHeroCaptionObj(bool show, float delayTime)
	{
		if (this.m_SelectHeroCaptionObj == null)
		{
			return;
		}
		if (show && !this.m_SelectHeroCaptionObj.activeSelf)
		{
			this.m_SelectHeroCaptionObj.SetActive(true);
		}
		if (!this.m_SelectHeroCaptionObj.activeSelf)
		{
			return;
		}
		Vector3 from;
		Vector3 to;
		if (show)
		{
			from = this.m_SelectInitPos;
			from.y += this.m_CaptionMoveDist;
			to = this.m_SelectInitPos;
		}
		else
		{
			from = this.m_SelectInitPos;
			to = this.m_SelectInitPos;
			to.y -= this.m_CaptionMoveDist;
		}
		if (this.m_TwAlphaSelectHero != null)
		{
			this.m_TwAlphaSelectHero.from = ((!show) ? 1f : 0f);
			this.m_TwAlphaSelectHero.to = ((!show) ? 0f : 1f);
			this.m_TwAlphaSelectHero.delay = delayTime;
			// Resetting tweenFactor to 0 restarts the tween from its new from value, even if a
			// previous tween was still running.
			this.m_TwAlphaSelectHero.tweenFactor = 0f;
			this.m_TwAlphaSelectHero.enabled = true;
		}
		if (this.m_TwPosSelectHero != null)
		{
			this.m_TwPosSelectHero.from = from;
			this.m_TwPosSelectHero.to = to;
			this.m_TwPosSelectHero.delay = delayTime;
			this.m_TwPosSelectHero.tweenFactor = 0f;
			this.m_TwPosSelectHero.enabled = true;
		}
	}

	/// <summary>
	/// Same slide-and-fade pattern as the hero caption, applied to the action caption.
	/// </summary>
	private void ShowSelectActionCaptionObj(bool show, float delayTime)
	{
		if (this.m_SelectActionCaptionObj == null)
		{
			return;
		}
		if (show && !this.m_SelectActionCaptionObj.activeSelf)
		{
			this.m_SelectActionCaptionObj.SetActive(true);
		}
		if (!this.m_SelectActionCaptionObj.activeSelf)
		{
			return;
		}
		Vector3 from;
		Vector3 to;
		if (show)
		{
			from = this.m_SelectInitPos;
			from.y += this.m_CaptionMoveDist;
			to = this.m_SelectInitPos;
		}
		else
		{
			from = this.m_SelectInitPos;
			to = this.m_SelectInitPos;
			to.y -= this.m_CaptionMoveDist;
		}
		if (this.m_TwAlphaSelectAction != null)
		{
			this.m_TwAlphaSelectAction.from = ((!show) ? 1f : 0f);
			this.m_TwAlphaSelectAction.to = ((!show) ? 0f : 1f);
			this.m_TwAlphaSelectAction.delay = delayTime;
			this.m_TwAlphaSelectAction.tweenFactor = 0f;
			this.m_TwAlphaSelectAction.enabled = true;
		}
		if (this.m_TwPosSelectAction != null)
		{
			this.m_TwPosSelectAction.from = from;
			this.m_TwPosSelectAction.to = to;
			this.m_TwPosSelectAction.delay = delayTime;
			this.m_TwPosSelectAction.tweenFactor = 0f;
			this.m_TwPosSelectAction.enabled = true;
		}
	}

	/// <summary>
	/// Same slide-and-fade pattern, applied to the target caption.
	/// </summary>
	private void ShowSelectTargetCaptionObj(bool show, float delayTime)
	{
		if (this.m_SelectTargetCaptionObj == null)
		{
			return;
		}
		if (show && !this.m_SelectTargetCaptionObj.activeSelf)
		{
			this.m_SelectTargetCaptionObj.SetActive(true);
		}
		if (!this.m_SelectTargetCaptionObj.activeSelf)
		{
			return;
		}
		Vector3 from;
		Vector3 to;
		if (show)
		{
			from = this.m_SelectInitPos;
			from.y += this.m_CaptionMoveDist;
			to = this.m_SelectInitPos;
		}
		else
		{
			from = this.m_SelectInitPos;
			to = this.m_SelectInitPos;
			to.y -= this.m_CaptionMoveDist;
		}
		if (this.m_TwAlphaSelectTarget != null)
		{
			this.m_TwAlphaSelectTarget.from = ((!show) ? 1f : 0f);
			this.m_TwAlphaSelectTarget.to = ((!show) ? 0f : 1f);
			this.m_TwAlphaSelectTarget.delay = delayTime;
			this.m_TwAlphaSelectTarget.tweenFactor = 0f;
			this.m_TwAlphaSelectTarget.enabled = true;
		}
		if (this.m_TwPosSelectTarget != null)
		{
			this.m_TwPosSelectTarget.from = from;
			this.m_TwPosSelectTarget.to = to;
			this.m_TwPosSelectTarget.delay = delayTime;
			this.m_TwPosSelectTarget.tweenFactor = 0f;
			this.m_TwPosSelectTarget.enabled = true;
		}
	}

	/// <summary>
	/// Same slide-and-fade pattern, applied to the position caption that Move, Hold and spot-skill
	/// picks use.
	/// </summary>
	private void ShowSelectPositionCaptionObj(bool show, float delayTime)
	{
		if (this.m_SelectPositionCaptionObj == null)
		{
			return;
		}
		if (show && !this.m_SelectPositionCaptionObj.activeSelf)
		{
			this.m_SelectPositionCaptionObj.SetActive(true);
		}
		if (!this.m_SelectPositionCaptionObj.activeSelf)
		{
			return;
		}
		Vector3 from;
		Vector3 to;
		if (show)
		{
			from = this.m_SelectInitPos;
			from.y += this.m_CaptionMoveDist;
			to = this.m_SelectInitPos;
		}
		else
		{
			from = this.m_SelectInitPos;
			to = this.m_SelectInitPos;
			to.y -= this.m_CaptionMoveDist;
		}
		if (this.m_TwAlphaSelectPosition != null)
		{
			this.m_TwAlphaSelectPosition.from = ((!show) ? 1f : 0f);
			this.m_TwAlphaSelectPosition.to = ((!show) ? 0f : 1f);
			this.m_TwAlphaSelectPosition.delay = delayTime;
			this.m_TwAlphaSelectPosition.tweenFactor = 0f;
			this.m_TwAlphaSelectPosition.enabled = true;
		}
		if (this.m_TwPosSelectPosition != null)
		{
			this.m_TwPosSelectPosition.from = from;
			this.m_TwPosSelectPosition.to = to;
			this.m_TwPosSelectPosition.delay = delayTime;
			this.m_TwPosSelectPosition.tweenFactor = 0f;
			this.m_TwPosSelectPosition.enabled = true;
		}
	}

	/// <summary>
	/// A target alpha below 0.01 means the last tween was a fade-out, so the caption is
	/// deactivated; a notification after a fade-in leaves it active.
	/// </summary>
	public void OnNotify_LimitedCaption()
	{
		if (this.m_LimitedCaptionObj != null && this.m_TwAlphaLimited != null && this.m_TwAlphaLimited.to < 0.01f)
		{
			this.m_LimitedCaptionObj.SetActive(false);
		}
	}

	/// <summary>
	/// Deactivates the hero caption only when its last tween faded out.
	/// </summary>
	public void OnNotify_SelectHeroCaption()
	{
		if (this.m_SelectHeroCaptionObj != null && this.m_TwAlphaSelectHero != null && this.m_TwAlphaSelectHero.to < 0.01f)
		{
			this.m_SelectHeroCaptionObj.SetActive(false);
		}
	}

	/// <summary>
	/// Deactivates the action caption only when its last tween faded out.
	/// </summary>
	public void OnNotify_SelectActionCaptionObj()
	{
		if (this.m_SelectActionCaptionObj != null && this.m_TwAlphaSelectAction != null && this.m_TwAlphaSelectAction.to < 0.01f)
		{
			this.m_SelectActionCaptionObj.SetActive(false);
		}
	}

	/// <summary>
	/// Deactivates the target caption only when its last tween faded out.
	/// </summary>
	public void OnNotify_SelectTargetCaptionObj()
	{
		if (this.m_SelectTargetCaptionObj != null && this.m_TwAlphaSelectTarget != null && this.m_TwAlphaSelectTarget.to < 0.01f)
		{
			this.m_SelectTargetCaptionObj.SetActive(false);
		}
	}

	/// <summary>
	/// Deactivates the position caption only when its last tween faded out.
	/// </summary>
	public void OnNotify_SelectMoveCaptionObj()
	{
		if (this.m_SelectPositionCaptionObj != null && this.m_TwAlphaSelectPosition != null && this.m_TwAlphaSelectPosition.to < 0.01f)
		{
			this.m_SelectPositionCaptionObj.SetActive(false);
		}
	}

	/// <summary>
	/// Replaces the hero's orders with one skill reservation. Earlier reservations, the AI state
	/// and the hero's target line are cleared first, even if the permission check then refuses the
	/// skill.
	/// </summary>
	private void ReserveSkill(NPlayer nPlayer, NSkillData nSkillData, NPlayer tarPlayer, bool tarMove, Vector3 skillSpot)
	{
		if (nPlayer == null || nPlayer.m_Ai == null || nSkillData == null)
		{
			return;
		}
		nPlayer.m_Ai.ReserveCancel();
		nPlayer.m_Ai.SetAiState_None();
		this.ClearTargetConnectInfoList(nPlayer);
		NSkillPermission nSkillPermission = nPlayer.m_Ai.SkillPermission(nSkillData, false);
		NGameManager.sm_GameManager.PrintSkillPermission(nSkillPermission);
		// Success and State both count as accepted; any other result is printed and refused.
		if (nSkillPermission != NSkillPermission.SkillPermission_Success && nSkillPermission != NSkillPermission.SkillPermission_State)
		{
			// On refusal outside target mode, the mode is advanced as if the ground were clicked
			// at the origin. In target mode the caller returns to hero selection.
			if (this.m_TacticalMode != NTacticalSystemGui.NTacticalMode.Select_Target)
			{
				this.SwitchTacticalMode(Vector3.zero);
			}
			return;
		}
		// tarMove is true only from the ground-click path in SwitchTacticalMode; the hero's
		// current rotation is passed along with the spot.
		nPlayer.m_Ai.ReserveSkill(nSkillData, tarPlayer, tarMove, skillSpot, nPlayer.transform.rotation);
		GameObject markerPrefab = this.m_PickSkillEff;
		// Base skills use the enemy pick marker; all other skills use the skill marker.
		if (nSkillData != null && nSkillData.m_SkillType == NSkillType.Base)
		{
			markerPrefab = this.m_PickEnemyEff;
		}
		if (markerPrefab != null)
		{
			GameObject marker = UnityEngine.Object.Instantiate<GameObject>(markerPrefab);
			if (marker != null)
			{
				// Lifted 0.01 on y so the marker sits just above the spot.
				marker.transform.position = skillSpot + new Vector3(0f, 0.01f, 0f);
				NZeroTimeUpdater nZeroTimeUpdater = marker.AddComponent<NZeroTimeUpdater>();
				if (nZeroTimeUpdater)
				{
					nZeroTimeUpdater.m_ForceActive = true;
					nZeroTimeUpdater.StartZeroTimeUpdater();
				}
			}
		}
	}

	/// <summary>
	/// Takes the ring off the camera's chase list. If it has an NcAutoDestruct component, enabling
	/// it leaves removal to that component; otherwise the ring is destroyed at once and the field
	/// is cleared.
	/// </summary>
	private void ClearRangeAttack()
	{
		if (this.m_RangeAttack != null)
		{
			if (this.m_MainCamera != null)
			{
				this.m_MainCamera.RemoveChaseObj(this.m_RangeAttack);
			}
			NcAutoDestruct component = this.m_RangeAttack.GetComponent<NcAutoDestruct>();
			if (component != null)
			{
				component.enabled = true;
			}
			else
			{
				UnityEngine.Object.Destroy(this.m_RangeAttack);
				this.m_RangeAttack = null;
			}
		}
	}

	private void SetRangeAttack(NPlayer selectedPlayer, NSkillData selectedSkill)
	{
		this.ClearRangeAttack();
		if (this.m_RangeAttackEff != null && selectedPlayer != null && selectedSkill != null)
		{
			this.m_RangeAttack = UnityEngine.Object.Instantiate<GameObject>(this.m_RangeAttackEff);
			this.m_RangeAttack.transform.position = selectedPlayer.transform.position;
			// The skill's attack range is doubled for the x and z scale; a range of 3 gives a
			// scale of (6,1,6), centred on the hero.
			float num = (float)selectedSkill.m_AttackRage * 2f;
			this.m_RangeAttack.transform.localScale = new Vector3(num, 1f, num);
			NZeroTimeUpdater nZeroTimeUpdater = this.m_RangeAttack.GetComponent<NZeroTimeUpdater>();
			if (nZeroTimeUpdater == null)
			{
				nZeroTimeUpdater = this.m_RangeAttack.AddComponent<NZeroTimeUpdater>();
			}
			if (nZeroTimeUpdater != null)
			{
				nZeroTimeUpdater.m_ForceActive = true;
				nZeroTimeUpdater.StartZeroTimeUpdater();
			}
			if (this.m_MainCamera != null)
			{
				if (selectedSkill.m_TargetingType == NTargetingType.ExplosionSpot || selectedSkill.m_TargetingType == NTargetingType.ProjectileSpot || selectedSkill.m_TargetingType == NTargetingType.MeleeSpot)
				{
					this.m_MainCamera.AddChaseObj(this.m_RangeAttack);
				}
			}
		}
	}

	/// <summary>
	/// Destroys every line effect and empties the list.
	/// </summary>
	private void ClearTargetConnectInfoList()
	{
		if (this.m_TargetConnectInfoList == null)
		{
			return;
		}
		for (int i = 0; i < this.m_TargetConnectInfoList.Count; i++)
		{
			if (this.m_TargetConnectInfoList[i] != null)
			{
				if (this.m_TargetConnectInfoList[i].m_EffObj != null)
				{
					UnityEngine.Object.Destroy(this.m_TargetConnectInfoList[i].m_EffObj);
				}
			}
		}
		this.m_TargetConnectInfoList.Clear();
	}

	/// <summary>
	/// Removes only the first entry for the player, which is enough because AddTargetConnect keeps
	/// at most one entry per player.
	/// </summary>
	private void ClearTargetConnectInfoList(NPlayer selectedPlayer)
	{
		if (this.m_TargetConnectInfoList == null)
		{
			return;
		}
		for (int i = 0; i < this.m_TargetConnectInfoList.Count; i++)
		{
			if (this.m_TargetConnectInfoList[i] != null)
			{
				if (this.m_TargetConnectInfoList[i].m_Player == selectedPlayer)
				{
					UnityEngine.Object.Destroy(this.m_TargetConnectInfoList[i].m_EffObj);
					this.m_TargetConnectInfoList.RemoveAt(i);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Removes the entry whose effect is the given object, stopping at the first match.
	/// </summary>
	public void ClearTargetConnect(GameObject targetConnectObj)
	{
		if (this.m_TargetConnectInfoList == null)
		{
			return;
		}
		for (int i = 0; i < this.m_TargetConnectInfoList.Count; i++)
		{
			if (!(this.m_TargetConnectInfoList[i].m_EffObj != targetConnectObj))
			{
				UnityEngine.Object.Destroy(this.m_TargetConnectInfoList[i].m_EffObj);
				this.m_TargetConnectInfoList.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Returns the player's entry, or null if the player has none.
	/// </summary>
	private NTacticalSystemGui.NTargetConnectInfo FindTargetConnectInfoList(NPlayer selectedPlayer)
	{
		if (this.m_TargetConnectInfoList == null)
		{
			return null;
		}
		for (int i = 0; i < this.m_TargetConnectInfoList.Count; i++)
		{
			if (this.m_TargetConnectInfoList[i] != null)
			{
				if (this.m_TargetConnectInfoList[i].m_Player == selectedPlayer)
				{
					return this.m_TargetConnectInfoList[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Replaces the player's target line with a new one. selectedPlayer must be non-null because
	/// its position is the line's start point.
	/// </summary>
	public void AddTargetConnect(NPlayer selectedPlayer, NPlayer tarPlayer, NSkillData selectedSkill, Vector3 pos)
	{
		if (this.m_TargetConnectEff == null)
		{
			return;
		}
		this.ClearTargetConnectInfoList(selectedPlayer);
		NTacticalSystemGui.NTargetConnectInfo nTargetConnectInfo = null;
		nTargetConnectInfo = new NTacticalSystemGui.NTargetConnectInfo();
		// The entry is added before its effect exists, so m_EffObj stays null if instantiation
		// fails.
		this.m_TargetConnectInfoList.Add(nTargetConnectInfo);
		nTargetConnectInfo.m_Player = selectedPlayer;
		nTargetConnectInfo.m_TargetPlayer = tarPlayer;
		nTargetConnectInfo.m_SkillData = selectedSkill;
		NTargetConnect.NEndPointType type = NTargetConnect.NEndPointType.Move;
		float rageScale = 1f;
		// Non-Base skills with a positive apply range scale the endpoint by twice that range; an
		// apply range of 2.5 gives 5, and every other case uses 1.
		if (selectedSkill != null && selectedSkill.m_SkillType != NSkillType.Base && selectedSkill.GetApplySkillRage() > 0f)
		{
			rageScale = selectedSkill.GetApplySkillRage() * 2f;
		}
		// Spot skills end in a buff marker when damage is disabled and a skill marker otherwise; a
		// target player overrides this below.
		if (selectedSkill != null && (selectedSkill.m_TargetingType == NTargetingType.ProjectileSpot || selectedSkill.m_TargetingType == NTargetingType.ExplosionSpot || selectedSkill.m_TargetingType == NTargetingType.MeleeSpot))
		{
			if ((bool)selectedSkill.m_DamageDisable)
			{
				type = NTargetConnect.NEndPointType.buff;
			}
			else
			{
				type = NTargetConnect.NEndPointType.Skill;
			}
		}
		// With a target player, the same team gives a buff endpoint and an opposing team gives a
		// skill endpoint, or an enemy endpoint for Base skills.
		if (selectedPlayer != null && tarPlayer != null)
		{
			if (selectedPlayer.GetTeamFlag() == tarPlayer.GetTeamFlag())
			{
				type = NTargetConnect.NEndPointType.buff;
			}
			else
			{
				type = NTargetConnect.NEndPointType.Skill;
				if (selectedSkill != null && selectedSkill.m_SkillType == NSkillType.Base)
				{
					type = NTargetConnect.NEndPointType.Enemy;
				}
			}
		}
		nTargetConnectInfo.m_EffObj = UnityEngine.Object.Instantiate<GameObject>(this.m_TargetConnectEff);
		NTargetConnect component = nTargetConnectInfo.m_EffObj.GetComponent<NTargetConnect>();
		if (component != null)
		{
			component.InitTargetConnect(selectedPlayer.transform.position, pos, rageScale, type);
		}
	}

	/// <summary>
	/// Resets every hero's and enemy's rim to the default player colour and turns off the outline
	/// system.
	/// </summary>
	private void ClearPlayerHighlighter()
	{
		if (NDeckManager.sm_Instance != null)
		{
			NDeckManager.sm_Instance.SetRimColor(NGameManager.sm_GameManager.m_PlayerRimColor);
		}
		if (NEnemyManager.sm_Instance != null)
		{
			NEnemyManager.sm_Instance.SetRimColor(NGameManager.sm_GameManager.m_PlayerRimColor);
		}
		if (NGameManager.sm_GameManager != null)
		{
			NGameManager.sm_GameManager.SetOutlineSystem(false, Color.white, 0);
		}
	}

	/// <summary>
	/// Colours each character by team: user characters get the target-hero colour on the user
	/// layer, others the target-enemy colour on the enemy layer. The outline call repeats per
	/// character, so the last listed character decides its final colour and layer.
	/// </summary>
	private void SetPlayerHighlighter(List<GameObject> deckObjList)
	{
		Color color = this.m_TargetEnemyColor;
		foreach (GameObject current in deckObjList)
		{
			if (!(current == null))
			{
				NPlayer component = current.GetComponent<NPlayer>();
				if (component != null)
				{
					if (component.GetTeamFlag() == NTeamFlag.User)
					{
						color = this.m_TargetHeroColor;
						if (NGameManager.sm_GameManager != null)
						{
							NGameManager.sm_GameManager.SetOutlineSystem(true, color, this.m_UserLayer);
						}
					}
					else
					{
						color = this.m_TargetEnemyColor;
						if (NGameManager.sm_GameManager != null)
						{
							NGameManager.sm_GameManager.SetOutlineSystem(true, color, this.m_EnemyLayer);
						}
					}
					component.SetRimColor(color, false);
				}
			}
		}
	}

	/// <summary>
	/// Gives every listed character the same rim colour, then enables the outline once on the user
	/// layer.
	/// </summary>
	private void SetPlayerHighlighter(List<GameObject> deckObjList, Color hColor)
	{
		foreach (GameObject current in deckObjList)
		{
			if (!(current == null))
			{
				NPlayer component = current.GetComponent<NPlayer>();
				if (component != null)
				{
					component.SetRimColor(hColor, false);
				}
			}
		}
		if (NGameManager.sm_GameManager != null)
		{
			NGameManager.sm_GameManager.SetOutlineSystem(true, hColor, this.m_UserLayer);
		}
	}

	/// <summary>
	/// Does nothing while this GameObject is inactive, since coroutines cannot run on it.
	/// </summary>
	public void ReserveOpen(Vector3 tPos)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		base.StopCoroutine("ReserveOpenCo");
		base.StartCoroutine(this.ReserveOpenCo(tPos));
	}

	/// <summary>
	/// Polls once per frame while the overlay is closed. Once exclusive time has ended, no camera
	/// path animation is playing and the state is IntroWave or BattleBegin, it opens the overlay
	/// through the toggle or, without one, through SwitchTacticalMode. The loop also ends if
	/// something else opens the overlay first.
	/// </summary>
	private IEnumerator ReserveOpenCo(Vector3 tPos)
	{
		while (this.m_TacticalMode == NTacticalSystemGui.NTacticalMode.Select_None)
		{
			if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.MonopolyTime <= 0f && !NGameManager.sm_GameManager.m_MainCamera.IsPlayPathAnimation())
			{
				if (NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_IntroWave || NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin)
				{
					if (NSceneGameRootGui.sm_Instance.m_TgTactical != null)
					{
						NSceneGameRootGui.sm_Instance.m_TgTactical.value = true;
					}
					else
					{
						this.SwitchTacticalMode(tPos);
					}
					break;
				}
			}
			yield return new WaitForEndOfFrame();
		}
		yield return null;
		yield break;
	}

	public bool IsOpenTacticalSystem()
	{
		return this.m_TacticalMode != NTacticalSystemGui.NTacticalMode.Select_None;
	}
}
