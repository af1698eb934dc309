/*
 * Wraps one unit's NavMeshAgent, CharacterController and BoxCollider behind movement and collision
 * helpers. Pathed movement goes through the agent, while Move drives the controller directly and
 * disables the agent first so the two do not fight over the transform. IsNavActive treats the unit
 * as navigating only while the agent has a pending or current path, and the other helpers enable
 * or disable the agent around that check. When not navigating, Update applies gravity through the
 * controller and teleports a unit that has fallen far below the current wave's spot back onto it.
 */
using UnityEngine;
using UnityEngine.AI;

public class NNaviBase : MonoBehaviour
{
    public UnityEngine.AI.NavMeshAgent m_NavMeshAgent;
    public CharacterController m_CharacterController;
    public BoxCollider m_BoxCollider;

    // Use this for initialization
    void Start()
    {
    }

    //--------------------------------------------------------
    void Update()
    {
        // The idle handling is skipped while an ultimate plays, while the stage is not shown,
        // during a cutscene, or when there is no game manager.
        if (IsNavActive() == false)
        {
            if (NGameManager.sm_GameManager != null)
            {
                if (NGameManager.sm_GameManager.IsUltimatePlaying())
                    return;
                else if (NGameManager.sm_GameManager.IsShowStageProb() == false)
                    return;
            }
            else
                return;

            if(NCutSceneDirector.sm_Instance != null)
            {
                if (NCutSceneDirector.sm_Instance.IsPlaying())
                    return;
            }

            if (m_CharacterController != null && m_CharacterController.enabled)
            {
                // SimpleMove with zero velocity still applies gravity, which keeps an idle unit
                // settling onto the ground.
                m_CharacterController.SimpleMove(Vector3.zero);
            }

            if (NEnemyManager.sm_Instance != null)
            {
                Vector3 spotPos = NEnemyManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex);
                // Rescues units that dropped out of the level: with a spot at y 0, a unit below y
                // -50 is moved back to the spot.
                if (transform.position.y < (spotPos.y - 50f))
                {
                    NavPosition(spotPos);
                }
            }
        }
    }

    //--------------------------------------------------------
    public void BuildAi(NPlayer nPlayer)
    {
        if (nPlayer == null)
            return;

        SetColliderSize(nPlayer.GetRadius(), nPlayer.GetHeight());
    }

    //--------------------------------------------------------
    public float GetAngularSpeed()
    {
        // Falls back to 120 degrees per second when no agent is assigned.
        if (m_NavMeshAgent != null)
            return m_NavMeshAgent.angularSpeed;
        else
            return 120f;
    }

    //--------------------------------------------------------
    public void SetCollider(bool enable)
    {
        // Toggles collision on the controller and the box; the controller stays enabled, so Move
        // keeps working.
        if (m_CharacterController != null)
            m_CharacterController.detectCollisions = enable;
        if (m_BoxCollider != null)
            m_BoxCollider.enabled = enable;

        if (m_NavMeshAgent != null)
        {
            if (enable)
            {
                m_NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            }
            else
            {
                m_NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            }
        }
    }

    //--------------------------------------------------------
    public void Move(Vector3 deltaPosition)
    {
        if (m_CharacterController != null)
        {
            // The agent is turned off before a direct move because an enabled agent would keep
            // repositioning the transform itself.
            if (m_NavMeshAgent != null && m_NavMeshAgent.enabled)
                m_NavMeshAgent.enabled = false;

            m_CharacterController.Move(deltaPosition);
        }
    }

    //--------------------------------------------------------
    public bool IsGrounded()
    {
        if (m_CharacterController)
        {
            return m_CharacterController.isGrounded;
        }
        return false;
    }

    //--------------------------------------------------------
    public void SetNavActive(bool active)
    {
        if(m_NavMeshAgent != null)
        {
            if (active == true)
            {
                m_NavMeshAgent.enabled = true;
            }
            else
            {
                // Stop is only called while the agent is on a NavMesh, and the agent is disabled
                // either way.
                if (m_NavMeshAgent.isOnNavMesh)
                    m_NavMeshAgent.Stop();
                m_NavMeshAgent.enabled = false;
            }
        }
    }

    //--------------------------------------------------------
    public void Stop()
    {
        if (m_NavMeshAgent != null)
        {
            if(IsNavActive() && m_NavMeshAgent.isOnNavMesh)
                m_NavMeshAgent.Stop();
            m_NavMeshAgent.enabled = false;
        }
    }

    //--------------------------------------------------------
    public bool IsNavActive()
    {
        if (m_NavMeshAgent == null || m_NavMeshAgent.enabled == false)
            return false;

        // Returns true only while a path is pending or present; an agent that has arrived, has no
        // path, or is disabled counts as inactive.
        if (m_NavMeshAgent.pathPending || m_NavMeshAgent.hasPath)
        {
            return true;
        }
        else
        {
            if (m_NavMeshAgent.isOnNavMesh && m_NavMeshAgent.remainingDistance <= m_NavMeshAgent.stoppingDistance)
            {
                if (m_NavMeshAgent.pathStatus == NavMeshPathStatus.PathComplete)
                {
                    return false;
                }
            }
        }

        return false;
    }

    //--------------------------------------------------------
    public void SetSpeed(float speed)
    {
        if (m_NavMeshAgent != null)
        {
            m_NavMeshAgent.speed = speed;
        }
    }

    //--------------------------------------------------------
    public bool SetDestination(Vector3 dest)
    {
        // Enables the agent if needed before assigning the destination; true means a path is being
        // followed or the unit is already within stopping distance, in which case the agent is
        // switched off again.
        if (m_NavMeshAgent == null)
            return false;
        if(m_NavMeshAgent.enabled == false)
            m_NavMeshAgent.enabled = true;
        m_NavMeshAgent.destination = dest;

        if (m_NavMeshAgent.pathPending || m_NavMeshAgent.hasPath)
        {
            return true;
        }
        else
        {
            if (m_NavMeshAgent.isOnNavMesh && m_NavMeshAgent.remainingDistance <= m_NavMeshAgent.stoppingDistance)
            {
                SetNavActive(false);
                return true;
            }
        }

        return false;
    }

    //--------------------------------------------------------
    public void NavPosition(Vector3 dest)
    {
        // The agent is disabled before the teleport so it does not pull the transform back, then
        // its destination is set to the new point if it is on a NavMesh.
        if (m_NavMeshAgent.enabled == true)
            m_NavMeshAgent.enabled = false;

        transform.position = dest;

        if (m_NavMeshAgent.isOnNavMesh)
            m_NavMeshAgent.destination = dest;
    }

    //--------------------------------------------------------
    public void SetColliderSize(float radius, float height)
    {
        // Radius 0.5 and height 2 give a controller centred at y 1 and a 1 by 2 by 1 box centred
        // at y 1.1, so both sit on the unit's feet.
        if (m_CharacterController != null)
        {
            m_CharacterController.radius = radius;
            m_CharacterController.height = height;
            m_CharacterController.center = new Vector3(0f, height / 2f, 0f);
        }

        if (m_BoxCollider != null)
        {
            m_BoxCollider.size = new Vector3(radius * 2f, height, radius * 2f);
            m_BoxCollider.center = new Vector3(0f, (height / 2f) + 0.1f, 0f);
        }

        if (m_NavMeshAgent != null)
        {
            m_NavMeshAgent.radius = radius;
            m_NavMeshAgent.height = height;
        }
    }

    //--------------------------------------------------------
    public bool GetLastNavPoint(out Vector3 point)
    {
        point = Vector3.zero;
        if (m_NavMeshAgent != null)
        {
            // Reports where the current path ends; without a path it returns false and leaves
            // point at zero.
            if (m_NavMeshAgent.hasPath)
            {
                point = m_NavMeshAgent.pathEndPosition;
                return true;
            }
        }
        return false;
    }
}
