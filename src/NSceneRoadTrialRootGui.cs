/*
 * Runs the road-trial map screen. Start hides both action buttons, fills empty gate slots with
 * gate prefabs and asks NRoadTrialInven for trial info. When that request returns false the screen
 * refreshes at once; otherwise the refresh waits for a later call to the public
 * UpdateSceneRootGui. The refresh reads RoadTrialInfo to choose start or reset, move the
 * current-gate effect, light gate effects up to the cleared index, scroll the focus panel to the
 * next gate and show the search price. Click handlers check the same info before pushing dialogs
 * through NRoadTrialManager or starting a match search on the session.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Nettention.Proud;
using GameLoad;

public class NSceneRoadTrialRootGui : NSceneRootGuiBase
{
    public static NSceneRoadTrialRootGui sm_Instance;

	public UIScrollBar m_ScrollBar;
	public GameObject m_BtnStartObj;
    public GameObject m_BtnResetObj;

    public NRoadTrialInfoGui m_RoadTrialInfoGui;
    public NPanelRoadTrialRewardDlg m_RoadTrialRewardDlg;

    public GameObject[] m_RoadTrialGateObjList;
    public GameObject m_RoadTrialGatePrefab;
    public GameObject m_BigRoadTrialGatePrefab;

    public GameObject[] m_RoadTrialGateFxObjList;

    public UIPanel m_FocusPanel;
    public TweenScale m_FocusTwScale;
    /// <summary>
    /// Taken from m_FocusPanel in Awake and used by LateUpdate to watch the panel's bounds.
    /// </summary>
    private UIScrollView m_FocusScrollView;
    /// <summary>
    /// Spring started by FocusTarget; LateUpdate turns it off once the scroll view has to be pulled
    /// back inside its bounds.
    /// </summary>
    private SpringPanel m_FocusSpring;
    public float m_FocusMoveStrength = 3.0f;

    /// <summary>
    /// Gate index from the last OpenGateInfo call, kept even when that call opened no dialog.
    /// </summary>
    private int m_Gate;
    public int Gate
    {
        get { return m_Gate; }
    }

    private NPanelRoadTrialSkipDlg m_RoadTrialSkipDlg;

    public NPanelRoadTrialSkipDlg RoadTrialSkipDlg
    {
        get { return m_RoadTrialSkipDlg; }
    }

    public UISprite m_SpBtnReward;

    public UIViewport m_fxViewport = null;
    private GameObject m_CurGateEff;

    public UILabel m_TxSearchPrice;

	protected override void Awake()
	{
        base.Awake();
        sm_Instance = this;

        if (m_fxViewport != null)
        {
            // The fx viewport renders through the camera of the object named UI Camera; if none is
            // found, the viewport keeps its current camera.
            GameObject objUICamera = GameObject.Find("UI Camera");
            if (objUICamera != null)
            {
                m_fxViewport.sourceCamera = objUICamera.GetComponent<Camera>();
            }
        }

        if (m_FocusPanel != null)
        {
            m_FocusScrollView = m_FocusPanel.GetComponent<UIScrollView>();
        }
	}

	protected override void Start()
    {
        base.Start();

        if (m_BtnStartObj != null)
        {
            m_BtnStartObj.SetActive(false);
        }

        if (m_BtnResetObj != null)
        {
            m_BtnResetObj.SetActive(false);
        }

        InitGui();
        if (NRoadTrialInven.sm_Instance != null)
        {
            if (NRoadTrialInven.sm_Instance.PacketTrialInfo() == false)
            {
                UpdateSceneRootGui();
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    private void InitGui()
    {
        // The loop runs only when m_RoadTrialGatePrefab is set, even for slots that would take the
        // big prefab.
        if (m_RoadTrialGateObjList != null && m_RoadTrialGatePrefab != null)
        {
            for (int i = 0; i < m_RoadTrialGateObjList.Length; ++i)
            {
                if (m_RoadTrialGateObjList[i] == null)
                {
                    continue;
                }

                NRoadTrialGateGui roadTrialGateGui = m_RoadTrialGateObjList[i].transform.GetComponentInChildren<NRoadTrialGateGui>();
                // Slots that already hold a gate GUI are left alone here; UpdateSceneRootGui
                // refreshes them.
                if (roadTrialGateGui == null)
                {
                    GameObject objRoadTrialGate = null; 
                    // Every fifth gate uses the big prefab: indexes 4, 9 and 14 hold gates 5, 10
                    // and 15.
                    if ((i + 1) % 5 == 0)
                    {
                        objRoadTrialGate = NGuiBase.AddChild(m_RoadTrialGateObjList[i], m_BigRoadTrialGatePrefab, false);
                    }
                    else
                    {
                        objRoadTrialGate = NGuiBase.AddChild(m_RoadTrialGateObjList[i], m_RoadTrialGatePrefab, false);
                    }

                    if (objRoadTrialGate != null)
                    {
                        roadTrialGateGui = objRoadTrialGate.GetComponent<NRoadTrialGateGui>();
                        if (roadTrialGateGui != null)
                        {
                            roadTrialGateGui.UpdateRoadTrialGateGui(i);
                        }
                    }
                }
            }
        }

        // The current-gate effect is created once and reused; UpdateSceneRootGui moves it from
        // gate to gate.
        if (m_CurGateEff == null)
        {
            if (NRoadTrialManager.sm_Instance != null)
            {
                m_CurGateEff = NRoadTrialManager.sm_Instance.CreateGateEff();
            }
        }
    }

    private void LateUpdate()
    {
        // Focus 패널을 제자리로 돌린다.
        if (m_FocusScrollView != null)
        {
            // RestrictWithinBounds(true) snaps an out-of-bounds panel back and returns true when
            // it did so; the focus spring is then switched off so it stops pulling against that
            // correction.
            if (m_FocusScrollView.RestrictWithinBounds(true) && m_FocusSpring != null && m_FocusSpring.enabled)
            {
                m_FocusSpring.enabled = false;
            }
        }
    }

    public void UpdateSceneRootGui()
    {
        // Without trial info nothing is updated, not even the buttons.
        if (NRoadTrialInven.sm_Instance == null || NRoadTrialInven.sm_Instance.RoadTrialInfo == null)
        {
            return;
        }

        // A run whose reward was already taken shows the reset button; otherwise the start button
        // shows.
        if (NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward)
        {
            ShowBtn(false);
        }
        else
        {
            ShowBtn(true);
        }

        if (m_RoadTrialInfoGui != null)
        {
            m_RoadTrialInfoGui.UpdateGui();
        }

        if (m_RoadTrialRewardDlg != null)
        {
            if (NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward)
            {
                m_RoadTrialRewardDlg.ClearScrollView();
            }
            else
            {
                m_RoadTrialRewardDlg.UpdateRoadTrialRewardDlg();
            }
        }

        if (m_RoadTrialGateObjList != null && m_RoadTrialGatePrefab != null)
        {
            for (int i = 0; i < m_RoadTrialGateObjList.Length; ++i)
            {
                if (m_RoadTrialGateObjList[i] == null)
                {
                    continue;
                }

                NRoadTrialGateGui roadTrialGateGui = m_RoadTrialGateObjList[i].transform.GetComponentInChildren<NRoadTrialGateGui>();
                if (roadTrialGateGui != null)
                {
                    roadTrialGateGui.UpdateRoadTrialGateGui(i);
                }
            }
        }

        if (NRoadTrialInven.sm_Instance != null)
        {
            int stageClearIndex = NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex;
            // stageClearIndex also serves as the index of the current gate: with 3 stages cleared,
            // the effect sits on slot 3, the fourth gate. Once the index reaches the list length,
            // the effect stays where it was.
            if (stageClearIndex < m_RoadTrialGateObjList.Length)
            {
                GameObject objGate = m_RoadTrialGateObjList[stageClearIndex];
                if (objGate != null && m_CurGateEff != null)
                {
                    // The local transform is reset so the effect sits at the gate's origin at unit
                    // scale under its new parent.
                    m_CurGateEff.transform.parent = objGate.transform;
                    m_CurGateEff.transform.localPosition = Vector3.zero;
                    m_CurGateEff.transform.localRotation = Quaternion.identity;
                    m_CurGateEff.transform.localScale = Vector3.one;
                }
            }
        }

        if (NRoadTrialInven.sm_Instance != null)
        {
            int nextStage = NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex;
            
            GameObject objFocus;
            // Without next stage data, the focus falls back to the last cleared gate: with
            // stageClearIndex 3, slot 2 is focused instead of slot 3.
            if (!NRoadTrialManager.sm_Instance.EnableNextStageData())
            {
                objFocus = m_RoadTrialGateObjList[nextStage - 1];
            }
            else
            {
                objFocus = m_RoadTrialGateObjList[nextStage];
            }
            if (objFocus != null)
            {
                StartCoroutine(this.FocusTarget(m_FocusPanel, objFocus.transform.position, m_FocusMoveStrength));
            }
        }

        if (m_RoadTrialGateFxObjList != null)
        {
            int stageClearIndex = NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex;//현재 스테이지
            for (int i = 0; i < m_RoadTrialGateFxObjList.Length; i++)
            {
                GameObject objFx = m_RoadTrialGateFxObjList[i];
                if (objFx != null)
                {
                    // Effects light for every gate up to and including the current one: with index
                    // 2, effects 0, 1 and 2 are on and the rest are off.
                    if (i <= stageClearIndex)
                    {
                        objFx.SetActive(true);
                    }
                    else
                    {
                        objFx.SetActive(false);
                    }
                }                
            }
        }

        // 보상 버튼 회색
        if (m_SpBtnReward != null)
        {
            if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null && NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward)
            {
                // Half alpha marks the reward as already taken.
                m_SpBtnReward.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
            else
            {
                m_SpBtnReward.color = Color.white;
            }
        }

        bool bSearchStage = false;
        if (NRoadTrialInven.sm_Instance != null)
        {
            bSearchStage = NRoadTrialInven.sm_Instance.IsSearchState();
        }

        int searchPrice = 0;
        // The price shows only in the search state before a match user is found; in every other
        // case the label reads 0.
        if (bSearchStage && NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null && (!NRoadTrialInven.sm_Instance.RoadTrialInfo.haveMatchUser))
        {
            searchPrice = NRoadTrialInven.sm_Instance.GetSearchPrice();
        }

        if (m_TxSearchPrice != null)
        {
            m_TxSearchPrice.text = NUtil.GetMoneyString(searchPrice.ToString());
        }

        // This check runs last, so any dialog it pushes opens over a screen that is already
        // refreshed.
        UpdatePrevExistRewardGui();
    }

    private bool UpdatePrevExistRewardGui()
    {
        // Without a session the local clock stands in for server time.
        DateTime curSvrDT = DateTime.Now;
        if (NSession.sm_Session != null)
        {
            TimeSpan gap = NSession.sm_Session.m_ServerTime - DateTime.Now;
            curSvrDT = DateTime.Now + gap;
        }

        // A run with cleared stages and an unclaimed reward, entered on an earlier server day,
        // forces the reward dialog. For example, entered yesterday with 4 stages cleared and no
        // reward taken, it opens with IsReward set. Returns true only when the dialog was pushed.
        if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null && 
            !NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward &&
            NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex > 0 && NRoadTrialInven.sm_Instance.RoadTrialInfo.roadTrialEnterDate.Date != curSvrDT.Date)
        {
            if (NRoadTrialManager.sm_Instance != null)
            {
                GameObject objDlg = NRoadTrialManager.sm_Instance.PushDialog("bundle/gui/roadTrial/NPanelRoadTrialRewardDlg.prefab", CachingType.Mortality_LoadStep);
                if (objDlg != null)
                {
                    NPanelRoadTrialRewardDlg rewardDlg = objDlg.GetComponent<NPanelRoadTrialRewardDlg>();
                    if (rewardDlg != null)
                    {
                        rewardDlg.IsReward = true;
                    }

                    return true;
                }
            }
        }

        return false;
    }

    private void ShowBtn( bool showStart )
    {
        if (m_BtnStartObj != null)
        {
            m_BtnStartObj.SetActive(showStart);
        }

        if (m_BtnResetObj != null)
        {
            m_BtnResetObj.SetActive(!showStart);
        }

        // The start button's enabled state follows EnableNextStageData even while the button is
        // hidden.
        bool enableNextStage = NRoadTrialManager.sm_Instance.EnableNextStageData();
        if (m_BtnStartObj != null)
        {
            UIButton btn = m_BtnStartObj.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.enabled = enableNextStage;

                if (enableNextStage)
                {
                    // The second argument applies the state at once instead of tweening the
                    // colour.
                    btn.SetState(UIButtonColor.State.Normal, true);
                }
                else
                {
                    btn.SetState(UIButtonColor.State.Disabled, true);
                }
            }
        }
    }

    /// <summary>
    /// Resets the scale tween to its start pose and works out the panel offset that brings the
    /// target to the panel's origin. It then waits 0.1 seconds, plays the tween and springs the
    /// panel there.
    /// </summary>
    private IEnumerator FocusTarget(UIPanel panel, Vector3 position, float strength)
    {
        if (m_FocusTwScale != null)
        {
            m_FocusTwScale.gameObject.transform.localScale = m_FocusTwScale.from;
        }

        Vector3 offset = Vector3.zero;

        if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            UIScrollView sv = panel.GetComponent<UIScrollView>();
            // Negating the target's point in panel space gives the move that brings it to the
            // origin; any axis the scroll view cannot move keeps the panel's current coordinate.
            offset = -panel.cachedTransform.InverseTransformPoint(position);

            if (!sv.canMoveHorizontally)
            {
                offset.x = panel.cachedTransform.localPosition.x;
            }

            if (!sv.canMoveVertically)
            {
                offset.y = panel.cachedTransform.localPosition.y;
            }
        }

        yield return new WaitForSeconds(0.1f);

        if (m_FocusTwScale != null)
        {
            m_FocusTwScale.enabled = true;
        }

        if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            // The spring is kept so LateUpdate can stop it at the bounds.
            m_FocusSpring = SpringPanel.Begin(panel.cachedGameObject, offset, strength);
        }
    }

    public int GetSkipRuby( int skipStage )
    {
        // The ruby cost grows by SKIP_RUBY_NUM for each stage past the current one: with
        // stageClearIndex 2, skipping to stage 5 costs three times that constant, and a stage at
        // or below the index gives 0 or less.
        return (int)NConstantsCS.RoadTrialDefine.SKIP_RUBY_NUM * (skipStage - NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex);
    }

    public void OpenGateInfo( int Gate )
    {
        // The gate is stored before the checks, so Gate holds the clicked index even when no
        // dialog opens.
        m_Gate = Gate;

        if (NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward)
        {
            return;
        }

        // Gates below stageClearIndex are already cleared; the current gate and later ones open
        // the skip dialog.
        if (NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex > m_Gate)
        {
            return;
        }

        if (NRoadTrialManager.sm_Instance != null)
        {
            GameObject objDlg = NRoadTrialManager.sm_Instance.PushDialog("bundle/gui/roadTrial/NPanelRoadTrialSkipDlg.prefab", CachingType.Mortality_LoadStep);
            if (objDlg != null)
            {
                // Kept so that RoadTrialSkipDlg returns the dialog just pushed.
                m_RoadTrialSkipDlg = objDlg.GetComponent<NPanelRoadTrialSkipDlg>();
            }

        }
    }

    public void OnClick_PreStage()
    {
        if (NRoadTrialManager.sm_Instance != null)
        {
            NRoadTrialManager.sm_Instance.ChangeToPreStage();
        }
    }

    public void OnClick_ChangeRoadTrialDeck()
    {
        if (NRoadTrialManager.sm_Instance)
        {
            NRoadTrialManager.sm_Instance.ChangeToRoadTrialDeck();
        }
    }

    public void OnClick_StartGame()
    {
        // The checks run in order: next stage data must exist, a pending reward from an earlier
        // day is handled first, and starting is blocked during the season calculation window.
        if (!NRoadTrialManager.sm_Instance.EnableNextStageData())
        {
            return;
        }

        if (UpdatePrevExistRewardGui())
        {
            return;
        }

        System.DateTime curDT = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
        // Between EndDT and CalculateEndDT, both ends included, a notice shows the two times as
        // HH:mm and nothing starts.
        if ( NRoadTrialInven.sm_Instance != null && 
             curDT >= NRoadTrialInven.sm_Instance.EndDT && curDT <= NRoadTrialInven.sm_Instance.CalculateEndDT)
        {
            string strEndDt = NRoadTrialInven.sm_Instance.EndDT.ToString("HH:mm");
            string strCalculateEndDt = NRoadTrialInven.sm_Instance.CalculateEndDT.ToString("HH:mm");

            string message = string.Format(NUtil.Localize("Label_RoadTrial_Season_Calculate"), strEndDt, strCalculateEndDt);

            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), message, null, string.Empty);
            return; 
        }

        bool bSearchStage = false;
        if (NRoadTrialInven.sm_Instance != null)
        {
            bSearchStage = NRoadTrialInven.sm_Instance.IsSearchState();
        }

        if (bSearchStage)
        {
            int searchPrice = 0;
            if (NRoadTrialInven.sm_Instance != null)
            {
                searchPrice = NRoadTrialInven.sm_Instance.GetSearchPrice();

                if (NRoadTrialInven.sm_Instance.RoadTrialInfo != null)
                {
                    // A run that already has a match user searches for free.
                    if (NRoadTrialInven.sm_Instance.RoadTrialInfo.haveMatchUser)
                    {
                        searchPrice = 0;
                    }
                }
            }

            // When gold is short, the ruby-to-gold exchange dialog opens with this object and this
            // method's name, and the start stops here.
            if (searchPrice > 0 && !NUserInstance.CheckWealthBalance(WealthType.Gold, searchPrice))
            {
                NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)searchPrice,
                                   this, "OnClick_StartGame", null, string.Empty);

                return;
            }

            if (NSession.sm_Session)
            {
                // The match search coroutine runs on the session object with the price found
                // above.
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialMatchInfo( searchPrice ));
            }
        }
        else
        {
            if (NRoadTrialManager.sm_Instance != null)
            {
                // Outside the search state, the start dialog opens instead.
                NRoadTrialManager.sm_Instance.PushDialog("bundle/gui/roadTrial/NPanelRoadTrialStartDlg.prefab", CachingType.Mortality_LoadStep);
            }
        }
    }

    public void OnClick_Reset()
    {
        if (NRoadTrialManager.sm_Instance != null)
        {
            NRoadTrialManager.sm_Instance.PushDialog("bundle/gui/roadTrial/NPanelRoadTrialResetDlg.prefab", CachingType.Mortality_LoadStep);
        }
    }

    public void OnClick_GetReward()
    {
        if (NRoadTrialInven.sm_Instance != null)
        {
            // Claiming is refused when the reward was already taken or no stage is cleared;
            // without a trial inventory, the reward dialog still opens.
            if (NRoadTrialInven.sm_Instance.RoadTrialInfo != null && NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Label_RoadTrial_Already_Reward"), null, string.Empty);
                return;
            }

            if (NRoadTrialInven.sm_Instance.RoadTrialInfo != null && NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex == 0)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Label_RoadTrial_NotContinue"), null, string.Empty);
                return;
            }
        }

        if (NRoadTrialManager.sm_Instance != null)
        {
            NRoadTrialManager.sm_Instance.PushDialog("bundle/gui/roadTrial/NPanelRoadTrialRewardDlg.prefab", CachingType.Mortality_LoadStep);
        }
    }

    public void OnClick_OpenHelp()
    {
        if (NHelpInven.sm_Instance != null)
        {
            NHelpInven.sm_Instance.OpenHelp(NHelpLeftTabType.RoadTrial);
        }
    }
}
