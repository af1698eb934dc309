/*
 * Turns touch input into hero orders during battle. A press records the touched player. Dragging
 * an own living hero more than 20 screen pixels from the press point creates one target-connect
 * effect, which each later move stretches toward a ground point or an enemy. Release turns that
 * line into an attack or move order and restores time, shaders and camera; a release without a
 * drag only drives the tactical GUI's mode switching. The three input overrides share
 * m_TouchDownPlayer, m_TargetConnect and a camera snapshot, and the release handler clears the
 * first two. GetColliderLayers picks the pick mask from the drag, the tactical mode and the
 * selected skill.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Publishes itself through sm_Instance, so other objects can read the pressed player through
/// TouchDownPlayer.
/// </summary>
public class NSmartPickManager : NPickManagerBase
{
//! Member Var
    public LayerMask m_GroundMask;
    public LayerMask m_EnemyLayer;
    public NMainCamera m_MainCamera;

    /// <summary>
    /// Set in ProcInputDown when the hit collider carries an NPlayer, and nulled at the end of
    /// every ProcInputUp, so it never outlives one touch.
    /// </summary>
    NPlayer m_TouchDownPlayer = null;

    Vector3 m_InitScreenPos;            //< 시작시 스크린 좌표.
    Vector3 m_InitWorldPos;             //< 타겟 선택시 좌표.

    /// <summary>
    /// Non-null only between the drag that creates it and the next release or press; while set, it
    /// makes GetColliderLayers return enemies plus ground and makes ProcInputUp issue an order.
    /// </summary>
    NTargetConnect m_TargetConnect = null;
    /// <summary>
    /// Passed unchanged as the third argument of InitTargetConnect.
    /// </summary>
    public float m_SerchRage = 1.0f;

    /// <summary>
    /// These three hold the camera position, target and safe area from when the drag line is
    /// created, and ProcInputUp writes them back.
    /// </summary>
    Vector3 m_LastCamPos;
    Vector3 m_LastCamTar;
    float m_LastScreenSafe;
    /// <summary>
    /// Copied into the camera both when the drag starts and when it is released.
    /// </summary>
    public float m_AddCameraSpeed = 15.0f;

    /// <summary>
    /// Written in Awake and cleared in OnDestroy; with two instances, the last one to wake owns the
    /// slot until any of them is destroyed.
    /// </summary>
    public static NSmartPickManager sm_Instance = null;

//! Member Function
    public NSmartPickManager()
    {
    }

    public NPlayer TouchDownPlayer { get { return m_TouchDownPlayer; } }

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Checks run in priority order: an active drag first, then the tactical mode (read only while
    /// the tactical system is open), then the selected skill. For example, in Select_Target with an
    /// ExplosionSpot skill, only ground is pickable; with no skill selected, only enemies.
    /// </summary>
    protected override int GetColliderLayers()
    {
        NTacticalSystemGui.NTacticalMode TacMode = NTacticalSystemGui.NTacticalMode.Select_None;
        if (NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
        {
            TacMode = NTacticalSystemGui.sm_Instance.TacticalMode;
        }

        // During a drag the line can end on an enemy or on ground, whatever the tactical mode is.
        if(m_TargetConnect != null)
        {
            return m_EnemyLayer | m_GroundMask;
        }
        else if (TacMode == NTacticalSystemGui.NTacticalMode.Select_Hero || TacMode == NTacticalSystemGui.NTacticalMode.Select_Action)
        {
            return m_ColliderLayers;
        }
        else if (TacMode == NTacticalSystemGui.NTacticalMode.Select_Target)
        {
            NSkillData TempSkill = null;
            if (NTacticalSystemGui.sm_Instance != null)
            {
                TempSkill = NTacticalSystemGui.sm_Instance.SelectedSkill;
            }

            if (TempSkill != null)
            {
                // Spot skills aim at a place, so they hit ground only, whatever their apply type.
                if (TempSkill.m_TargetingType == NTargetingType.ExplosionSpot ||
                    TempSkill.m_TargetingType == NTargetingType.ProjectileSpot || 
                    TempSkill.m_TargetingType == NTargetingType.MeleeSpot )
                {
                    return m_GroundMask;
                }
                else
                {
                    if(TempSkill.m_ApplyType == NApplyType.Enemy || 
                        TempSkill.m_ApplyType == NApplyType.EnemyAll || 
                        TempSkill.m_ApplyType == NApplyType.EnemyDeath )
                    {
                        return m_EnemyLayer;
                    }
                    else if (TempSkill.m_ApplyType == NApplyType.Team ||
                        TempSkill.m_ApplyType == NApplyType.TeamAll ||
                        TempSkill.m_ApplyType == NApplyType.TeamDeath )
                    {
                        return m_ColliderLayers;
                    }
                    else
                    {
                        // An apply type that is neither the enemy nor the team group lets both
                        // enemies and ground be hit.
                        return m_EnemyLayer | m_GroundMask;
                    }
                }
            }

            return m_EnemyLayer;
        }
        else if (TacMode == NTacticalSystemGui.NTacticalMode.Select_Move || TacMode == NTacticalSystemGui.NTacticalMode.Select_Hold)
        {
            return m_GroundMask;
        }
        else
        {
            // With no tactical mode active, an open deck ability panel adds enemies to the default
            // layers so they can be touched too.
            if (NPanelDeckAbilityGuiDlg.sm_Instance != null)
            {
                return (m_ColliderLayers | m_EnemyLayer);
            }
        }

        return m_ColliderLayers;
    }

    /// <summary>
    /// Calling this with no line is a no-op. Otherwise it takes the line's end point off the camera
    /// chase set, which ProcInputMove added, and hands the object to the tactical GUI before
    /// dropping the reference.
    /// </summary>
    void ClearTargetConnect()
    {
        if (m_TargetConnect != null)
        {
            if (m_MainCamera != null)
            {
                m_MainCamera.RemoveChaseObj(m_TargetConnect.EndPointdObj);
            }

            if (NTacticalSystemGui.sm_Instance)
            {
                NTacticalSystemGui.sm_Instance.ClearTargetConnect(m_TargetConnect.gameObject);
            }

            m_TargetConnect = null;
        }
    }

    /// <summary>
    /// The base class calls this on press. It resets drag state and records a touched player; any
    /// NPlayer qualifies here, and the team and alive checks happen later in ProcInputMove.
    /// </summary>
    protected override void ProcInputDown(NTouchInfo tcInfo, Vector3 newScreenPos)
    {
        // Stored before the early returns, so the drag distance in ProcInputMove is always
        // measured from the latest press.
        m_InitScreenPos = newScreenPos;

        // Drops a line left by an earlier touch, so a new press never inherits a previous target.
        ClearTargetConnect();

        if (tcInfo.m_Hit.collider == null)
        {
            return;
        }

        // During an ultimate no player is recorded; m_TouchDownPlayer stays null from the last
        // release, so no drag line can start.
        if (NGameManager.sm_GameManager != null)
        {
            if (NGameManager.sm_GameManager.IsUltimatePlaying())
            {
                return;
            }
        }

        {
            NPlayer TempPlayer = tcInfo.m_Hit.collider.GetComponent<NPlayer>();
            if (TempPlayer != null)
            {
                m_TouchDownPlayer = TempPlayer;
                // Stored once per press and not read again in these methods.
                m_InitWorldPos = AttachGround(tcInfo.m_Hit.point);
            }
        }
    }

    /// <summary>
    /// Lifts the point 0.1 so the ray starts above the surface it was picked on, then casts
    /// straight down up to 50 units against the ground mask. For a hit at (3,2,5) the ray starts at
    /// (3,2.1,5) and lands back on y=2. A miss keeps the lifted point.
    /// </summary>
    Vector3 AttachGround(Vector3 pos)
    {
        float attachrange = 50.0f;
        pos.y += 0.1f;

        Ray TempRay = new Ray();
        RaycastHit TempHit = new RaycastHit();

        TempRay.origin = pos;
        TempRay.direction = Vector3.down;
        if (Physics.Raycast(TempRay, out TempHit, attachrange, m_GroundMask.value))
        {
            pos = TempHit.point;
        }

        //타겟을 설정할때만 적용
        if (m_TouchDownPlayer != null)
        {
            // Snaps the point onto the touched player's navigation ground, so move targets stay
            // reachable; with no touched player the raycast result stands.
            pos = m_TouchDownPlayer.AttachNavGround(pos);
        }

        return pos;
    }

    /// <summary>
    /// The base class calls this on release. A drag that built a line becomes an order; a plain tap
    /// drives the tactical mode or opens a detail dialog. Both paths end with no touched player and
    /// no line.
    /// </summary>
    protected override void ProcInputUp(NTouchInfo tcInfo, Vector3 newScreenPos)
    {
        // Undoes the flag ProcInputMove sets for the whole drag.
        m_IgnoreGui = false;

        if(NCameraDragGui.sm_Instance != null)
        {
            // Releases the camera-drag lock that ProcInputMove takes when the line appears.
            NCameraDragGui.sm_Instance.Lock = false;
        }

        if (m_TargetConnect != null)
        {
            //전술모드가 아니면 다시 시간을 흐르게 한다.
            if (NTacticalSystemGui.sm_Instance != null && !NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
            {
                // Outside tactical mode ProcInputMove froze time and faded the scene, so both are
                // undone here; inside tactical mode time stays as the tactical system set it.
                if (NGameOption.sm_Instance)
                {
                    NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
                }

                if (NGameManager.sm_GameManager != null)
                {
                    NGameManager.sm_GameManager.ClearFadeScene();
                }
            }

            //원상 복귀
            NGameState CurGameState = NGameState.NGameState_BattleBegin;
            // Without a game manager the state defaults to battle begin, which picks the chase
            // camera below.
            if (NGameManager.sm_GameManager != null)
            {
                CurGameState = NGameManager.sm_GameManager.m_GameState;
            }

            // Returns the dragged hero from the see-through rim shader, set at drag start, to its
            // normal look.
            List<GameObject> TempObjectList = new List<GameObject>();
            TempObjectList.Add(m_TouchDownPlayer.gameObject);
            if (NDeckManager.sm_Instance != null)
            {
                NDeckManager.sm_Instance.RecoverShader(TempObjectList);
            }

            if (m_MainCamera != null)
            {
                //카메라 원상 복귀
                List<GameObject> TempPlayerList = new List<GameObject>();
                // The chase list is rebuilt from both deck and enemy players, which replaces the
                // camera's focus on the line end point.
                if (NDeckManager.sm_Instance != null)
                {
                    NDeckManager.sm_Instance.SetPlayerObjectList(ref TempPlayerList, true);
                }
                if (NEnemyManager.sm_Instance != null)
                {
                    NEnemyManager.sm_Instance.SetPlayerObjectList(ref TempPlayerList, true);
                }

                m_MainCamera.SetChaseList(TempPlayerList);
                m_MainCamera.m_AddCameraSpeed = m_AddCameraSpeed;
                m_MainCamera.m_ScreenSafeArea = m_LastScreenSafe;

                // In battle begin, the camera goes back to plain chase with its stored X
                // constraint; in other states it goes to path chase. Both first move back to the
                // saved position and target.
                if (CurGameState == NGameState.NGameState_BattleBegin)
                {
                    m_MainCamera.SetCameraChase(true, m_MainCamera.CamEyeConstrainX);

                    m_MainCamera.SetCameraMove(m_LastCamPos, m_LastCamTar);
                    m_MainCamera.SetNextCameraState(NCameraState.CameraState_Chase);
                }
                else
                {
                    m_MainCamera.SetCameraMove(m_LastCamPos, m_LastCamTar);
                    m_MainCamera.SetNextCameraState(NCameraState.CameraState_PathChase);
                }
            }

            if (m_TouchDownPlayer != null)
            {
                NPlayer TarPlayer = null;
                if (tcInfo.m_Hit.collider != null)
                {
                    TarPlayer = tcInfo.m_Hit.collider.GetComponent<NPlayer>();
                }

                // Releasing over an enemy makes an attack order; anything else, including empty
                // ground, makes a move order.
                if (TarPlayer != null && TarPlayer.GetTeamFlag() == NTeamFlag.Enemy)
                {
                    if (NTutorialManagerGui.sm_Instance != null)
                    {
                        // While a tutorial runs, enemy orders are dropped and the method returns
                        // here, skipping the tactical mode reset and the detail dialog.
                        if (NTutorialManagerGui.sm_Instance.IsTutoPlaying() == true)
                        {
                            m_TouchDownPlayer = null;
                            ClearTargetConnect();
                            return;
                        }
                    }

                    //캐릭터 명령 금지 상태면 메시지를 출력한다.
                    bool bCantCommand = false;
                    // A hero without m_Ability is not blocked here, unlike the move branch below.
                    // A blocked hero still gets the pick effect and the tactical record.
                    if (m_TouchDownPlayer.m_Ability != null)
                    {
                        if (!m_TouchDownPlayer.m_Ability.GetEnableState(NBuffType.None) ||
                            !m_TouchDownPlayer.m_Ability.GetCommandEnableState())
                        {
                            NGameManager.sm_GameManager.AddGameLog("조작 불능 상태입니다.");
                            bCantCommand = true;
                        }
                    }

                    if (!bCantCommand && m_TouchDownPlayer.m_Ai != null)
                    {
                        // Replaces the whole target list with this one enemy, resets the AI state
                        // and reserves its base skill, so the attack starts from a clean state.
                        m_TouchDownPlayer.m_Ai.m_TargetList.Clear();
                        m_TouchDownPlayer.m_Ai.m_TargetList.Add(TarPlayer);
                        m_TouchDownPlayer.m_Ai.SetAiState_None();
                        m_TouchDownPlayer.m_Ai.SetReserveBaseSkill();
                    }

                    GameObject EffPerfab = null;
                    if (NTacticalSystemGui.sm_Instance != null)
                    {
                        EffPerfab = NTacticalSystemGui.sm_Instance.m_PickEnemyEff;
                    }

                    if (EffPerfab != null)
                    {
                        GameObject NewEff = GameObject.Instantiate(EffPerfab);
                        if (NewEff != null)
                        {
                            // The effect is placed at the line's end point, which ProcInputMove
                            // set to the enemy's position.
                            NewEff.transform.position = m_TargetConnect.EndPos;
                        }

                        //전술모드에서면 Eff가 Pause되는 것을 처리해준다.
                        if (NTacticalSystemGui.sm_Instance != null)
                        {
                            if (NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
                            {
                                // The tactical system pauses time, so this helper with
                                // m_ForceActive set lets the effect keep playing anyway.
                                NZeroTimeUpdater TempZero = NewEff.AddComponent<NZeroTimeUpdater>();
                                if (TempZero)
                                {
                                    TempZero.m_ForceActive = true;     //강제로 Pause되는 것을 방지
                                    TempZero.StartZeroTimeUpdater();
                                }
                            }
                        }
                    }

                    if (NTacticalSystemGui.sm_Instance != null)
                    {
                        if (NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
                        {
                            // While the tactical system is open, the order is also recorded there
                            // with the hero's base skill and the target's current position.
                            NTacticalSystemGui.sm_Instance.AddTargetConnect(m_TouchDownPlayer, TarPlayer, m_TouchDownPlayer.m_Ai.GetBaseSkill(), TarPlayer.transform.position);
                        }
                    }
                }
                else
                {
                    //지역이동 명령
                    bool bRenewTarget = false;
                    // True only in battle begin, and then the move target below is not copied.
                    if (NGameManager.sm_GameManager != null)
                    {
                        if (NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin)
                        {
                            bRenewTarget = true;        //초기 연출에서는 타겟을 갱신하지 않는다.
                        }
                    }

                    //타켓팅을 한 상태이고 이동 상태면 타입을 갱신해준다.
                    if (!bRenewTarget)
                    {
                        // If the hero is already walking, its pending next position takes the
                        // current move target before the new move replaces it.
                        if (m_TouchDownPlayer.m_Ai.AiState == NAiState.AiState_Move)
                        {
                            NAiBase.NAiStateInfo AiStateInfo = m_TouchDownPlayer.m_Ai.GetAiStateInfo();
                            if (AiStateInfo != null)
                            {
                                m_TouchDownPlayer.m_Ai.NextMovePos = AiStateInfo.m_TarMovePos;
                            }
                        }
                    }

                    // The move is issued only when the ability reports an enabled state and
                    // allows commands, and is refused with the log message otherwise; a hero
                    // without m_Ability is always refused.
                    if (m_TouchDownPlayer.m_Ability != null &&
                        (m_TouchDownPlayer.m_Ability.GetEnableState(NBuffType.None) &&
                        m_TouchDownPlayer.m_Ability.GetCommandEnableState()))
                    {
                        // Cancels any reserved action first, so the move is not overridden by a
                        // queued skill.
                        m_TouchDownPlayer.m_Ai.ReserveCancel();
                        m_TouchDownPlayer.m_Ai.SetAiState_Move(m_TargetConnect.EndPos);
                    }
                    else
                    {
                        NGameManager.sm_GameManager.AddGameLog("조작 불능 상태입니다.");
                    }

                    if (NTacticalSystemGui.sm_Instance != null)
                    {
                        if (NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
                        {
                            // A null target and skill mark this entry as a plain move to the end
                            // point.
                            NTacticalSystemGui.sm_Instance.AddTargetConnect(m_TouchDownPlayer, null, null, m_TargetConnect.EndPos);
                        }
                    }

                    GameObject EffPerfab = null;
                    if (NTacticalSystemGui.sm_Instance != null)
                    {
                        EffPerfab = NTacticalSystemGui.sm_Instance.m_PickMoveEff;
                    }

                    if (EffPerfab != null)
                    {
                        // Same effect handling as the attack branch, using the move effect prefab.
                        GameObject NewEff = GameObject.Instantiate(EffPerfab);
                        if (NewEff != null)
                        {
                            NewEff.transform.position = m_TargetConnect.EndPos;
                        }

                        //전술모드에서면 Eff가 Pause되는 것을 처리해준다.
                        if (NTacticalSystemGui.sm_Instance != null)
                        {
                            if (NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
                            {
                                NZeroTimeUpdater TempZero = NewEff.AddComponent<NZeroTimeUpdater>();
                                if (TempZero)
                                {
                                    TempZero.m_ForceActive = true;     //강제로 Pause되는 것을 방지
                                    TempZero.StartZeroTimeUpdater();
                                }
                            }
                        }
                    }
                }
            }

            if (NTacticalSystemGui.sm_Instance != null)
            {
                // The drag switched the tactical mode to Select_Move; after one order it returns
                // to hero selection so the next touch picks a hero.
                if (NTacticalSystemGui.sm_Instance.TacticalMode == NTacticalSystemGui.NTacticalMode.Select_Move ||
                    NTacticalSystemGui.sm_Instance.TacticalMode == NTacticalSystemGui.NTacticalMode.Select_Hold)
                {
                    NTacticalSystemGui.sm_Instance.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Hero);
                }
            }

            // Cleared here so the detail dialog below never opens after a drag order.
            m_TouchDownPlayer = null;
        }
        else
        {
            // Reached when no line exists: a tap, or a drag that never qualified. The mode stays
            // Select_None unless the tactical system is open.
            NTacticalSystemGui.NTacticalMode TempTacticalMode = NTacticalSystemGui.NTacticalMode.Select_None;
            if (NTacticalSystemGui.sm_Instance != null)
            {
                if (NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
                {
                    TempTacticalMode = NTacticalSystemGui.sm_Instance.TacticalMode;
                }
            }

            // In hero or action selection a release does nothing here; the tactical GUI handles
            // picks of these layers itself.
            if (TempTacticalMode == NTacticalSystemGui.NTacticalMode.Select_Hero || 
                TempTacticalMode == NTacticalSystemGui.NTacticalMode.Select_Action)
            {
                if (m_TouchDownPlayer != null)
                {
                    //빈공간을 터치다운으로 선택했으면 무시
                }
            }
            else if (TempTacticalMode == NTacticalSystemGui.NTacticalMode.Select_Target)
            {
                if (m_TouchDownPlayer != null)
                {
                    //빈공간을 터치다운으로 선택했으면 무시
                }
                else
                {
                    // Only a tap that touched no player passes its hit point on to the tactical
                    // GUI.
                    NTacticalSystemGui.sm_Instance.SwitchTacticalMode(tcInfo.m_Hit.point);
                }
            }
            else if (TempTacticalMode == NTacticalSystemGui.NTacticalMode.Select_Move ||
                TempTacticalMode == NTacticalSystemGui.NTacticalMode.Select_Hold)
            {
                // In move or hold mode, only an undragged tap switches the mode, so a camera drag
                // does not.
                if (tcInfo.m_Draged == false)
                {
                    NTacticalSystemGui.sm_Instance.SwitchTacticalMode(tcInfo.m_Hit.point);
                }
            }
        }

        // Only a touch on a player that ended without a drag order opens the detail dialog.
        if (NPanelDeckAbilityGuiDlg.sm_Instance != null && m_TouchDownPlayer != null)
        {
            NPanelDeckAbilityGuiDlg.sm_Instance.OpenPlayerDetailDlg(m_TouchDownPlayer);
        }
        m_TouchDownPlayer = null;
        ClearTargetConnect();
    }

    /// <summary>
    /// The base class calls this while the touch moves. Once past the drag threshold, an own living
    /// hero gets a target line, created on the first qualifying move and updated on every later
    /// one.
    /// </summary>
    protected override void ProcInputMove(NTouchInfo tcInfo, Vector3 newScreenPos, Vector3 delta)
    {
        // Stays set until ProcInputUp, so dragging over GUI does not give the GUI the touch.
        m_IgnoreGui = true;

        // The distance is measured from the press point, not per frame. (100,100)→(112,116) is
        // exactly 20 and is not a drag; (100,100)→(115,120) is 25 and is.
        Vector3 TempDelta = newScreenPos - m_InitScreenPos;
        float screendistance = TempDelta.magnitude;

        //이동이 스크린을 기준으로 20 이상이면 드래그 중인 상태로 본다.
        if (screendistance > 20.0f)
        {
            // Once set, m_Draged stays set for this touch, even if the finger returns near the
            // start.
            tcInfo.m_Draged = true;

            // Targeting needs a current hit and the battle begin state, and is off in Challenge
            // and PvPFriend modes.
            if(tcInfo.m_Hit.collider != null && NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin
                && NGameManager.sm_GameManager.GetGameMode() != NGameMode.Challenge
                && NGameManager.sm_GameManager.GetGameMode() != NGameMode.PvPFriend)
            {
                //타겟팅 설정
                if (m_TouchDownPlayer != null)
                {
                    // Only living heroes of the user's team can be dragged; dragging from enemies
                    // or the dead does nothing.
                    if (m_TouchDownPlayer.m_PlayerState == NPlayerState.Alive &&
                        m_TouchDownPlayer.GetTeamFlag() == NTeamFlag.User)
                    {
                        if (NCameraDragGui.sm_Instance != null)
                        {
                            NCameraDragGui.sm_Instance.Lock = true;
                        }

                        //터치 다운 지점
                        Vector3 StartPos = m_TouchDownPlayer.transform.position;
                        //터치 끝 지점
                        Vector3 EndPos = AttachGround(tcInfo.m_Hit.point);
                        // The line ends on grounded ground by default; when it is over an enemy it
                        // snaps to the enemy's position and ends as an enemy end point.
                        NTargetConnect.NEndPointType End = NTargetConnect.NEndPointType.Move;

                        NPlayer TarPlayer = tcInfo.m_Hit.collider.GetComponent<NPlayer>();
                        if (TarPlayer != null && TarPlayer.GetTeamFlag() == NTeamFlag.Enemy)
                        {
                            EndPos = TarPlayer.transform.position;
                            End = NTargetConnect.NEndPointType.Enemy;
                        }

                        GameObject EffPrefab = null;
                        if (NTacticalSystemGui.sm_Instance != null)
                        {
                            EffPrefab = NTacticalSystemGui.sm_Instance.m_TargetConnectEff;
                        }
                        // Setup runs once per drag. Every later move skips it because
                        // m_TargetConnect is set, and it needs the tactical GUI's effect prefab.
                        if (m_TargetConnect == null && EffPrefab != null)
                        {
                            if (NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
                            {
                                NTacticalSystemGui.sm_Instance.SelectedPlayer = m_TouchDownPlayer;
                                NTacticalSystemGui.sm_Instance.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_Move);
                            }

                            List<GameObject> TempObjectList = new List<GameObject>();
                            TempObjectList.Add(m_TouchDownPlayer.gameObject);
                            if (NDeckManager.sm_Instance != null)
                            {
                                // Quality below 3 gets the plain see-through rim shader, and 3 or
                                // more the high variant.
                                if (NConfigManager.GragrapicQuality < 3)
                                {
                                    NDeckManager.sm_Instance.SetShader(NConstants.sm_Instance.InGame_TrRimSpecShader, TempObjectList);
                                }
                                else
                                {
                                    //고사양에서는 term을 적용
                                    NDeckManager.sm_Instance.SetShader(NConstants.sm_Instance.InGame_HighTrRimSpecShader, TempObjectList);
                                }
                            }
                            if (NEnemyManager.sm_Instance != null)
                            {
                                //적을 원상 복귀 (터치하는 과정에서 남아있는 아웃라인을 제거)
                                NEnemyManager.sm_Instance.RecoverShader();
                            }

                            // Outside tactical mode, time is frozen and the scene is faded except
                            // for the players of both sides; ProcInputUp reverses both.
                            if (NTacticalSystemGui.sm_Instance != null && !NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
                            {
                                NSession.TimeScale = 0.0f;
                                TempObjectList.Clear();
                                if (NDeckManager.sm_Instance != null)
                                {
                                    NDeckManager.sm_Instance.SetPlayerObjectList(ref TempObjectList, true);
                                }
                                if (NEnemyManager.sm_Instance != null)
                                {
                                    NEnemyManager.sm_Instance.SetPlayerObjectList(ref TempObjectList, true);
                                }

                                if (NGameManager.sm_GameManager != null)
                                {
                                    NGameManager.sm_GameManager.SetFadeScene(0.0f, 0.3f, 0.3f, 0.8f, TempObjectList);
                                }
                            }


                            if (m_MainCamera != null)
                            {
                                //카메라 시야에 대상을 강제시킴.
                                m_LastCamPos = m_MainCamera.transform.position;
                                // The snapshot is taken before anything is changed, so the release
                                // can restore the exact view.
                                m_LastCamTar = m_MainCamera.CamTarget.position;
                                m_LastScreenSafe = m_MainCamera.m_ScreenSafeArea;

                                m_MainCamera.m_AddCameraSpeed = m_AddCameraSpeed;
                                m_MainCamera.m_ScreenSafeArea = 0.0f;

                                //높이 보정
                                Vector3 TempTarPos = m_LastCamTar;
                                //높이 보정
                                Vector3 TempCamPos = m_LastCamTar + new Vector3(0, 15.0f, -10.0f);  //높이가 낮으면 카메라 업되는 현상이 발생.

                                // The camera moves to 15 above and 10 behind the saved target,
                                // e.g. a target at (0,0,20) puts it at (0,15,10), with chase off
                                // and a zero safe area, so the line end point can lead the view.
                                m_MainCamera.SetCameraChase(false, false);
                                m_MainCamera.SetCameraMove(TempCamPos, TempTarPos);
                                m_MainCamera.SetNextCameraState(NCameraState.CameraState_Chase);
                            }

                            GameObject NewEffect = GameObject.Instantiate(EffPrefab);
                            if (NewEffect != null)
                            {
                                m_TargetConnect = NewEffect.GetComponent<NTargetConnect>();
                            }
                            
                            // If the prefab has no NTargetConnect, the instance is destroyed and
                            // m_TargetConnect stays null, so the next move runs this setup again.
                            if (m_TargetConnect != null)
                            {
                                m_TargetConnect.InitTargetConnect(StartPos, EndPos, m_SerchRage, End);
                                m_TargetConnect.Arrived();

                                if (m_MainCamera)
                                {
                                    // The camera follows the line's end point; ClearTargetConnect
                                    // removes it again.
                                    m_MainCamera.AddChaseObj(m_TargetConnect.EndPointdObj);
                                }

                                if (NTacticalSystemGui.sm_Instance)
                                {
                                    NTacticalSystemGui.NTargetConnectInfo NewInfo = new NTacticalSystemGui.NTargetConnectInfo();
                                    NewInfo.m_EffObj = NewEffect;
                                    NewInfo.m_Player = m_TouchDownPlayer;
                                    // The tactical GUI keeps the effect and its hero in its list,
                                    // which it uses when ClearTargetConnect hands it the object.
                                    NTacticalSystemGui.sm_Instance.TargetConnectInfoList.Add(NewInfo);
                                }
                            }
                            else
                            {
                                GameObject.Destroy(NewEffect);
                            }
                        }

                        if (m_TargetConnect != null)
                        {
                            Vector3 offsetPos = new Vector3(0, 0.05f, 0);
                            // Both ends are raised 0.05 so the line draws just above the ground,
                            // and the end type is refreshed as the finger crosses enemies.
                            m_TargetConnect.UpdatePoint(StartPos + offsetPos, EndPos + offsetPos);
                            m_TargetConnect.UpdateEnd(End);
                        }
                    }
                }
            }
        }
    }

}
