/*
 * Closes the panel once m_CloseTime seconds pass, counted with RealTime so a paused time scale
 * does not stall it; m_WillClose stops repeat calls.
 */
using UnityEngine;

public class NBattleBeginGui : NGuiBase {
    public float m_CloseTime;

    private float m_ProcTime = 0;

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {
        m_ProcTime += RealTime.deltaTime;

        if (!m_WillClose && m_ProcTime >= m_CloseTime)
        {
            OnClick_Close();
        }
    }

    void UpdateWavePurposeGui()
    {
    }
}
