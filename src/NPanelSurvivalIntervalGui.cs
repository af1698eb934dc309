/*
 * Runs the pause panel between survival waves. It shows a caption with the current wave index and,
 * when stage data was supplied, the stage reward frame, then counts m_ContinueWaitTime down and
 * continues by itself at zero. Continuing closes the panel and puts the game into the battle-end
 * state. Stopping or closing clears AI and ultimates, starts the survival clear process with the
 * total survival point, and hides the deck and tactical HUD. Init must run before Start, because
 * Start is where the stored stage data is read.
 */
using UnityEngine;

public class NPanelSurvivalIntervalGui : NGuiBase
{
    public static NPanelSurvivalIntervalGui sm_Instance;
    public UILabel m_TxCaption;
    public UILabel m_TxContinueCount;
    public float m_ContinueWaitTime;
	public NStageRewadFrame m_StageRewadFrame;

    protected NStageData m_StageData;

    protected virtual void Awake() 
    {
        sm_Instance = this;
    }   
    protected override void Start()
    {
        base.Start();
		UpdateSurvivalIntervalGui();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    void Update()
    {
        if (m_ContinueWaitTime > 0f) 
		{
            // Unscaled time keeps the countdown running even when the time scale is zero.
            m_ContinueWaitTime -= Time.unscaledDeltaTime;
            
            if (m_ContinueWaitTime <= 0f) 
			{
                m_ContinueWaitTime = 0f;
				OnClick_Continue();
            }

            if (m_TxContinueCount != null) 
			{
                // Shows whole seconds rounded down, so 4.98 seconds left reads 4, and the label
                // reads 0 once the countdown has fired.
                m_TxContinueCount.text = Mathf.FloorToInt(m_ContinueWaitTime).ToString();
            }
        }
    }

    public void Init(NStageData stageData)
    {
        m_StageData = stageData;
    }

    void UpdateSurvivalIntervalGui()
    {
		if(m_StageData != null && m_StageRewadFrame != null)
		{
			m_StageRewadFrame.m_StageData = m_StageData;
			m_StageRewadFrame.StartUpdateGui();
		}

        if (m_TxCaption != null) 
		{
            m_TxCaption.text = string.Format("{0}층 죽음의 신전 도전", NEnemyManager.sm_Instance.m_WaveIndex);
        }
    }

    public void OnClick_Continue()
    {
        base.OnClick_Close();

        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
        }
    }

	public void OnClick_Stop()
	{		
		base.OnClick_Close();
        if (NGameManager.sm_GameManager)
            NGameManager.sm_GameManager.ClearAiAndUltimate(false);
        
        int sp = NSurvivalInven.GetTotalSurvivalPoint();
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalClear(sp, 3f, NGameResult.CLEAR));

        if (NSceneGameRootGui.sm_Instance != null)
        {
            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
            NSceneGameRootGui.sm_Instance.ShowTactical(false);            
            NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
        }
    }

    public override void OnClick_Close()
    {
        // Closing is handled as stopping, so the panel's close path also starts the survival clear
        // process.
        OnClick_Stop();
    }
}
