/*
 * Turns touch gestures into unit commands during real-time battle. A press records the touched
 * unit and the screen point. Dragging more than 5 screen units from a user-team unit spawns a
 * connector line to the ground or an enemy under the pointer. Release then targets that enemy or
 * orders a move to the line's end. A release without a drag opens the tactical interface instead.
 * Press, move and release share the pressed unit, start point, connector and drag flag, so they
 * rely on being called in that order.
 */
using UnityEngine;

public class NRealTurnPickManager : NPickManagerBase
{
    [SerializeField]
    public GameObject m_TargetConnectPrefab;

    [SerializeField]
    public LayerMask m_GroundMask;

    [SerializeField]
    public LayerMask m_EnemyLayer;

    /// <summary>
    /// Radius handed to the connector when it is created.
    /// </summary>
    [SerializeField]
    public float m_SerchRage = 1f;

    private NPlayer m_TouchDownPlayer;
    private Vector3 m_InitScreenPos;
    private Vector3 m_InitWorldPos;
    private NTargetConnect m_TargetConnect = null;

    private bool m_SkipTacticsMode = false;

    /// <summary>
    /// While the tactical view is open, enemies are pickable on top of the base layers. During a
    /// connector drag, only enemy and ground layers are hit, so the line's end lands on terrain or
    /// a foe.
    /// </summary>
    protected override int GetColliderLayers()
    {
        if (NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
        {
            return (int)m_ColliderLayers | (int)m_EnemyLayer;
        }
        else
        {
            if (m_TargetConnect != null)
            {
                return (int)m_EnemyLayer | (int)m_GroundMask;
            }
        }

        return (int)m_ColliderLayers;
    }

    private void ClearTargetConnect()
    {
        if (m_TargetConnect != null)
        {
            Destroy(m_TargetConnect.gameObject);
            m_TargetConnect = null;
        }
    }

    protected override void ProcInputDown( NTouchInfo tcInfo, Vector3 newScreenPos)
    {
        // This point is the origin for the 5-unit drag threshold checked while moving.
        m_InitScreenPos = newScreenPos;

        // Each press starts clean: a connector or pressed unit left from an earlier gesture is
        // discarded.
        ClearTargetConnect();
        m_TouchDownPlayer = null;

        if (tcInfo.m_Hit.collider == null)
        {
            return;
        }

        NPlayer tarPlayer = tcInfo.m_Hit.collider.GetComponent<NPlayer>();

        if (tarPlayer != null)
        {
            m_TouchDownPlayer = tarPlayer;

            m_InitWorldPos = AttachGround(tcInfo.m_Hit.point);
        }
    }

    /// <summary>
    /// Drops a point onto the ground mask, casting up to 50 units down from 0.1 above it so a point
    /// already on the ground still gets hit. Example: a hit at y = 2.0 casts from 2.1 and returns
    /// the ground point at 2.0; with no ground below, the lifted point at y = 2.1 comes back.
    /// </summary>
    private Vector3 AttachGround(Vector3 pos)
    {
        float max = 50f;
        pos.y += 0.1f;

        Ray ray = new Ray();
        RaycastHit hit = new RaycastHit();

        ray.origin = pos;
        ray.direction = Vector3.down;

        if (Physics.Raycast(ray, out hit, max, m_GroundMask.value) == true)
        {
            pos = hit.point;
        }

        return pos;
    }

    protected override void ProcInputUp(NTouchInfo tcInfo, Vector3 newScreenPos)
    {
        // Releases the camera-drag lock taken when a connector drag began.
        if (NCameraDragGui.sm_Instance != null)
        {
            NCameraDragGui.sm_Instance.Lock = false;
        }

        // A connector means the gesture was a drag from a user-team unit. It becomes a command
        // only in battle-begin state; otherwise a log line is added. The connector is removed
        // either way.
        if (m_TargetConnect != null)
        {
            if ((m_TouchDownPlayer != null) && (NGameManager.sm_GameManager != null))
            {
                if (NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin)
                {
                    NPlayer tarPlayer = null;
                    if (tcInfo.m_Hit.collider != null)
                    {
                        tarPlayer = tcInfo.m_Hit.collider.GetComponent<NPlayer>();
                    }
                    // Over an enemy, the unit's target list becomes just that enemy and its base
                    // skill is reserved. The pick effect spawns at the connector's end, which the
                    // move handler snapped to that enemy.
                    if ( tarPlayer != null && tarPlayer.GetTeamFlag() == NTeamFlag.Enemy )
                    {
                        if (m_TouchDownPlayer && m_TouchDownPlayer.m_Ai)
                        {
                            m_TouchDownPlayer.m_Ai.m_TargetList.Clear();
                            m_TouchDownPlayer.m_Ai.m_TargetList.Add(tarPlayer);
                            m_TouchDownPlayer.m_Ai.SetReserveBaseSkill();
                        }

						NTacticalSystemGui gui = NTacticalSystemGui.sm_Instance;
						if (gui != null && gui.m_PickEnemyEff != null)
						{
							GameObject eff = Instantiate(gui.m_PickEnemyEff);
							if (eff != null)
							{
								eff.transform.position = m_TargetConnect.EndPos;
							}
						}
					}
                    else if (m_TouchDownPlayer)
                    {
                        // Released anywhere else: any reservation is cancelled and the unit moves
                        // to the connector's end.
                        m_TouchDownPlayer.m_Ai.ReserveCancel();
                        m_TouchDownPlayer.m_Ai.SetAiState_Move(m_TargetConnect.EndPos);
                    }
                }
                else
                {
                    NGameManager.sm_GameManager.AddGameLog("전투중이 아닙니다.");
                }
            }

            ClearTargetConnect();
            m_TouchDownPlayer = null;
        }

        // A gesture that passed the drag threshold never opens the tactical interface; the flag is
        // cleared here for the next press.
        if (m_SkipTacticsMode)
        {
            m_SkipTacticsMode = false;
            m_TouchDownPlayer = null;
            return;
        }

        // Outside battle-begin state, or during monopoly time, an ultimate or a camera path
        // animation, opening the tactical interface is only reserved.
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState != NGameState.NGameState_BattleBegin)
        {
            if (NTacticalSystemGui.sm_Instance != null)
            {
                NTacticalSystemGui.sm_Instance.ReserveOpen(Vector3.zero);
            }
            return;
        }

        if (NGameManager.sm_GameManager != null)
        {
            if (NGameManager.sm_GameManager.MonopolyTime > 0f || NGameManager.sm_GameManager.IsUltimatePlaying())
            {
                NTacticalSystemGui.sm_Instance.ReserveOpen(Vector3.zero);
                return;
            }
        }


        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_MainCamera != null)
        {
            if (NGameManager.sm_GameManager.m_MainCamera.IsPlayPathAnimation() == true)
            {
                NTacticalSystemGui.sm_Instance.ReserveOpen(Vector3.zero);
                return;
            }
        }

        // A plain tap on a unit opens tactical mode for it; a tap elsewhere switches tactical mode
        // at the hit point.
        if (m_TouchDownPlayer != null)
        {
            if (NTacticalSystemGui.sm_Instance != null)
            {
                NTacticalSystemGui.sm_Instance.OpenTacticalModeForPlayer(m_TouchDownPlayer);
            }
        }
        else
        {
            if (NTacticalSystemGui.sm_Instance != null)
            {
                NTacticalSystemGui.sm_Instance.SwitchTacticalMode(tcInfo.m_Hit.point);
            }
        }

        m_TouchDownPlayer = null;
    }


    protected override void ProcInputMove(NTouchInfo tcInfo, Vector3 newScreenPos, Vector3 delta)
    {
        // Screen distance from the press point. Example: press at (100,100) and now (103,104)
        // gives 5, not above the threshold; (104,104) gives about 5.66 and starts a drag.
        float delCount = (newScreenPos - m_InitScreenPos).magnitude;

        if (delCount > 5f) m_SkipTacticsMode = true;

        if (delCount > 5f)
        {
            if (tcInfo.m_Hit.collider != null && NTacticalSystemGui.sm_Instance != null && !NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem() )
            {
                if (m_TouchDownPlayer != null && m_TouchDownPlayer.GetTeamFlag() == NTeamFlag.User)
                {
                    if ( NCameraDragGui.sm_Instance != null )
                    {
                        NCameraDragGui.sm_Instance.Lock = true;
                    }

                    Vector3 startPos = m_TouchDownPlayer.transform.position;
                    // The end follows the ground under the pointer but snaps to a hovered enemy's
                    // position.
                    Vector3 endPos = AttachGround(tcInfo.m_Hit.point);

                    NPlayer tarPlayer = tcInfo.m_Hit.collider.GetComponent<NPlayer>();
                    if ( tarPlayer != null && tarPlayer.GetTeamFlag() == NTeamFlag.Enemy )
                    {
                        endPos = tarPlayer.transform.position;
                    }

                    // Created once per drag. If the prefab has no connector component, the spawned
                    // object is destroyed and creation is retried on the next move.
                    if (m_TargetConnect == null && m_TargetConnectPrefab != null)
                    {
                        GameObject targetCon = Instantiate(m_TargetConnectPrefab);
                        if (targetCon != null)
                        {
                            m_TargetConnect = targetCon.GetComponent<NTargetConnect>();
                        }
                        if (m_TargetConnect != null)
                        {
                            m_TargetConnect.InitTargetConnect(startPos, endPos,  m_SerchRage, NTargetConnect.NEndPointType.Move);
                            m_TargetConnect.Arrived();
                        }
                        else
                        {
                            Destroy(targetCon);
                        }
                    }

                    if (m_TargetConnect != null)
                    {
                        // Both ends are lifted 0.05 each move so the line sits just above the
                        // ground.
                        m_TargetConnect.UpdatePoint(startPos + new Vector3(0f, 0.05f, 0f), endPos + new Vector3(0f, 0.05f, 0f));
                    }
                }
            }
        }
    }


}
