/*
 * Shows an expedition board for the enabled Expedition event. UpdateGui reads that event's
 * achievement instance, binds each mission tile to the step with the same index, and places a
 * player marker on the tile of the current step. When the step has grown since the last refresh,
 * the marker walks tile by tile instead. Update moves it toward the next tile at m_PlayerSpeed
 * units per second until it reaches m_MoveTo.
 */
using UnityEngine;

public class NEventExpeditionGui : NEventPage
{
    public NEventMissionObjGui[] m_MissionTiles;
    public Transform m_PlayerObj;
    public AudioClip m_MoveBlockSound;
    public AudioClip m_ArriveBlockSound;
    public float m_PlayerSpeed = 10.0f;

    /// <summary>
    /// Instance and step from the previous refresh, used to detect progress between refreshes.
    /// </summary>
    protected NAchieveInven.AchieveInstance Unit { get; set; }
    protected ushort LastStep { get; set; }

    /// <summary>
    /// m_MoveFrom is the index of the tile last reached, and -1 means no walk is in progress.
    /// </summary>
    protected int m_MoveFrom = -1;
    protected int m_MoveTo = -1;

    protected ushort temp;

    private void Start()
    {
        UpdateGui();
    }

    public void OnClick_NextMove()
    {
        // Because MovePlayer keeps the start of a walk already in progress, a repeated click only
        // extends the target.
        MovePlayer(0, temp++);
    }

    public override void UpdateGui()
    {
        if (NAchieveInven.sm_Instance == null)
        {
            return;
        }
        // A true result from Request_AchieveList ends this refresh early.
        if (NAchieveInven.sm_Instance.Request_AchieveList(false))
        {
            return;
        }

        NetEventInfo eventInfo = null;
        if (NEventInven.sm_Instance != null)
        {
            eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.Expedition);
        }

        // Stored even when null, which clears a previous event.
        m_EventInfo = eventInfo;


        if (eventInfo == null)
        {
            return;
        }

        int eventKey = (int)eventInfo.eventNum;
        var tInstance = NAchieveInven.sm_Instance.FindAchieveInstances(eventKey);
        if (tInstance == null)
        {
            return;
        }

        // Compares the stored step against the stored instance's Step before the new instance
        // replaces it. For example, LastStep 2 and Step 5 start a walk from tile 2 to tile 5. On
        // the first refresh Unit is null, so the marker jumps straight to the tile.
        if (Unit != null && LastStep < Unit.Step)
            MovePlayer(LastStep, Unit.Step);
        else if (m_PlayerObj != null)
            m_PlayerObj.localPosition = GetBlockPos(tInstance.Step);

        Unit = tInstance;
        LastStep = Unit.Step;
        
        if (Unit.m_Data != null && m_MissionTiles != null)
        {
            // Steps with no matching tile, or whose tile is null, are skipped.
            for (int i = 0; i < Unit.m_Data.m_DetailStep.Count; i++)
            {
                NEventMissionObjGui mission = null;
                if (i < m_MissionTiles.Length)
                {
                    mission = m_MissionTiles[i];
                }
                if (mission == null) continue;
                mission.Unit = Unit;
                mission.Step = (ushort)i;
                mission.DataKey = Unit.m_Data.m_AchieveDataIndex;
                mission.UpdateGui();
            }
        }
    }

    private void MovePlayer(ushort from, ushort to)
    {
        // Keeps the start tile of a walk already in progress.
        if (m_MoveFrom < 0) m_MoveFrom = from;
        m_MoveTo = to;
    }

    protected override void Update()
    {
        base.Update();
        if (0 > m_MoveFrom || m_MissionTiles == null || m_PlayerObj == null) return;

        // Heads for the next tile only. When this frame's move would overshoot it, the marker
        // snaps there and m_MoveFrom advances. For example, a walk from 2 to 5 snaps at 3, then 4,
        // then 5, and then both indexes reset to -1.
        int nextIdx = m_MoveFrom + 1;
        // A target past the last tile is not animated, and the move state is kept.
        if (m_MoveTo >= m_MissionTiles.Length) return;

        Vector3 curr = m_PlayerObj.localPosition;
        Vector3 target = GetBlockPos(nextIdx);
        Vector3 dir = target - curr;

        float dist = dir.magnitude;
        float move = m_PlayerSpeed * Time.deltaTime;

        if (move > dist)
        {
            m_PlayerObj.localPosition = target;
            if (++m_MoveFrom >= m_MoveTo)
            {
                m_MoveFrom = -1;
                m_MoveTo = -1;
                move = 0;
            }
        }

        if (move > 0)
        {
            if (dist > 0) dir /= dist;                      // Unit Vector
            m_PlayerObj.localPosition += dir * move;        // Move
        }
    }

    /// <summary>
    /// Returns the tile's local position plus the local offset of m_MoveTarget when one is set. An
    /// invalid index or a null tile gives the origin.
    /// </summary>
    private Vector3 GetBlockPos(int idx)
    {
        if (m_MissionTiles != null && idx >= 0 && idx < m_MissionTiles.Length && m_MissionTiles[idx] != null)
        {
            if (m_MissionTiles[idx].m_MoveTarget != null)
                return m_MissionTiles[idx].transform.localPosition + m_MissionTiles[idx].m_MoveTarget.localPosition;
            else return m_MissionTiles[idx].transform.localPosition;
        }
        else
        {
            return Vector3.zero;
        }
    }
}
