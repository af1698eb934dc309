/*
 * Guides the player into a road trial run. Element 4 starts the game, or skips ahead to element 6
 * when the current time falls in the window from EndDT to CalculateEndDT. Element 5 hides the next
 * button until the start dialog exists, and clicking the button then closes that dialog. Element 6
 * grants the reward or requests the clear.
 */
using System;


using UnityEngine;

public class NTutoEle_RoadTrial : NTutoElementGui
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        switch (m_TutoStepGui.TutoElementIndex)
        {
            // The button hidden in BeginTutoElement reappears on the first frame in which the
            // start dialog exists, so element 5 cannot be advanced before the dialog opens.
            case 5:
                if (m_BtnNextObj != null && m_BtnNextObj.activeSelf == false)
                {
                    if (NPanelRoadTrialStartDlg.sm_Instance != null)
                    {
                        m_BtnNextObj.SetActive(true);
                    }
                }
                break;
        }
    }

    public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
    {
        base.BeginTutoElement(prentTutoStepGui);

        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 0:
                break;
            case 4:
                {
                    // Server time is preferred; local time is used only when there is no session.
                    DateTime nowDT = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
                    // Both bounds are inclusive, so a time equal to EndDT or to CalculateEndDT
                    // still counts as inside the window. A missing road trial inventory never
                    // triggers the skip.
                    if (NRoadTrialInven.sm_Instance != null && (nowDT >= NRoadTrialInven.sm_Instance.EndDT && nowDT <= NRoadTrialInven.sm_Instance.CalculateEndDT))
                    {
                        // Jumps straight to element 6, bypassing the start-game and close-dialog
                        // steps.
                        m_TutoStepGui.SetTutoElement(6);
                    }
                }
                break;
            case 5:
                if (m_BtnNextObj != null)
                {
                    m_BtnNextObj.SetActive(false);
                }
                break;
        }
    }

    public override void EndTutoElement()
    {
        base.EndTutoElement();
    }

    public override void OnFinishTutorial()
    {
    }

    public override void OnFinishTalk()
    {
    }

    public override bool DoNextTutoElement()
    {
        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 0:
                break;
            case 4:
                // Unity's implicit bool test also treats a destroyed root as absent.
                if (NSceneRoadTrialRootGui.sm_Instance)
                {
                    NSceneRoadTrialRootGui.sm_Instance.OnClick_StartGame();
                }
                break;
            case 5:
                if (NPanelRoadTrialStartDlg.sm_Instance)
                {
                    NPanelRoadTrialStartDlg.sm_Instance.OnClick_Close();
                }
                break;
            case 6:
                // 보상이 존재 할 경우 보상 처리
                if (NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
                    NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
                else
                {
                    // 보상이 존재 하지 않을 경우 튜토리얼 강제 클리어 처리
                    // Index가 0이 아닐 경우.
                    int reqTutorial = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
                    if (reqTutorial != 0)
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(reqTutorial));
                }
                break;
        }

        return true;
    }
}
