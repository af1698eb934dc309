/*
 * Shows the road trial reset dialog. It picks a key-priced panel or a ruby-priced panel from the
 * player's reset count and sends the reset request when the player confirms. Start hides both
 * panels and then calls UpdateRoadTrialResetDlg, which reads the shared NRoadTrialInven instance
 * and turns on at most one panel. OnClick_Reset checks the same count again against the combined
 * key and ruby limit, then starts the session's reset coroutine and closes the dialog.
 */
using UnityEngine;

public class NPanelRoadTrialResetDlg : NGuiBase 
{
    public GameObject m_RedKeyObj = null;
    public GameObject m_RubyObj = null;

    public UISprite m_SpBtnInit = null;

    public UILabel txRedKeyPrice = null;
    public UILabel txRedKeyInitCnt = null;
    public UILabel txRubyPrice = null;
    public UILabel txRubyInitCnt = null;

	protected override void Start()
	{
		base.Start();

		// Both panels start hidden, so if the inventory or its info is missing and the update
		// returns early, neither panel shows.
		if(m_RedKeyObj != null)
			m_RedKeyObj.SetActive(false);

        if (m_RubyObj != null)
            m_RubyObj.SetActive(false);

        UpdateRoadTrialResetDlg();

    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	private void UpdateRoadTrialResetDlg()
    {
        if (NRoadTrialInven.sm_Instance == null || NRoadTrialInven.sm_Instance.RoadTrialInfo == null)
            return;
        
        // 열쇠로 초기화
        if (NRoadTrialInven.sm_Instance.RoadTrialInfo.initCount < NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT)
        {
            if (m_RedKeyObj != null)
                m_RedKeyObj.SetActive(true);

            if (m_RubyObj != null)
                m_RubyObj.SetActive(false);

            int nTotalCnt = NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT;

            if (txRedKeyPrice != null)
                txRedKeyPrice.text = "x 1";

            if (txRedKeyInitCnt != null)
                txRedKeyInitCnt.text = string.Format("{0}/{1}", NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT - NRoadTrialInven.sm_Instance.RoadTrialInfo.initCount
                                                        , NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT);
        }
        // 루비로 초기화
        else if (NRoadTrialInven.sm_Instance.RoadTrialInfo.initCount >= NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT)
        {
            if (m_RedKeyObj != null)
                m_RedKeyObj.SetActive(false);

            if (m_RubyObj != null)
                m_RubyObj.SetActive(true);
            
            // Ruby resets come after the key ones, so the remaining count is measured against the
            // sum of both limits; with limits 3 and 2 and initCount 4 the label reads 1/5.
            int nTotalCnt = NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT + NConstantsCS.RoadTrialDefine.MAX_INIT_RUBY_COUNT;

            if (txRubyPrice != null)
                txRubyPrice.text = string.Format("x {0}", NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex * NConstantsCS.RoadTrialDefine.INIT_RUBY_NUM);

            if (txRubyInitCnt != null)
                txRubyInitCnt.text = string.Format("{0}/{1}", nTotalCnt - NRoadTrialInven.sm_Instance.RoadTrialInfo.initCount
                                                        , NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT + NConstantsCS.RoadTrialDefine.MAX_INIT_RUBY_COUNT);
        }

        if (m_SpBtnInit != null)
        {
            // Once both limits are used up the button is dimmed to half alpha; only its look
            // changes here, and OnClick_Reset refuses the reset on its own check.
            if (NRoadTrialInven.sm_Instance.RoadTrialInfo.initCount >= NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT + NConstantsCS.RoadTrialDefine.MAX_INIT_RUBY_COUNT)
            {
                m_SpBtnInit.alpha = 0.5f;
            }
            else
            {
                m_SpBtnInit.alpha = 1.0f;
            }
        }
    }

    public void OnClick_Reset()
    {
        if(NRoadTrialInven.sm_Instance == null || NRoadTrialInven.sm_Instance.RoadTrialInfo == null)
            return;

        if(NRoadTrialInven.sm_Instance.RoadTrialInfo.initCount >= (NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT + NConstantsCS.RoadTrialDefine.MAX_INIT_RUBY_COUNT))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_ROAD_TRIAL_INIT_OVER"));
            return;
        }

        // Returns without resetting when the ruby balance check against INIT_RUBY_NUM fails.
        if (!NUserInstance.CheckWealthBalance(WealthType.Ruby, (int)NConstantsCS.RoadTrialDefine.INIT_RUBY_NUM, CHECK_RUBY_MSG.CONFIRMMSG))
            return;

        if (NSession.sm_Session)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialInit());
        }

        // The dialog closes right after the coroutine starts, without waiting for its result, and
        // it also closes when there is no session.
        OnClick_Close();
    }
}
