/*
 * Guides the player to claim one achievement reward in the adventure school dialog and then switch
 * a lobby toggle. While elements 1 to 3 run, Update checks the achievement chosen by
 * m_ArchiveIndex and m_ArchiveStep every frame. It jumps to element 4 once that achievement is
 * rewarded or is no longer at that step. Elements 1 and 3 also advance themselves by watching
 * dialogs: element 1 when the school dialog opens, and element 3 when the reward result dialog has
 * opened and then closed. Element 8 grants the reward or requests the clear.
 */
using System;


using UnityEngine;

public class NTutoEle_School45 : NTutoElementGui
{
    /// <summary>
    /// Tracks the reward result dialog at element 3. The value 1 means waiting for the dialog to
    /// open, 2 means it has opened and its closing will advance, and 0 applies before element 3
    /// begins.
    /// </summary>
    protected int m_TakeRewardStep = 0;
    public int m_ArchiveIndex = 0; // 해당 가이드 승필곡 인덱스
    public System.UInt16 m_ArchiveStep = 0; // 해당 가이드 승필곡 스텝

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // The jump check covers only elements 1, 2 and 3. Index 4 is excluded, so once the jump
        // has happened it does not repeat.
        if ( m_TutoStepGui.TutoElementIndex >= 1 && m_TutoStepGui.TutoElementIndex < 4 )
        {
            if(NAchieveInven.sm_Instance != null)
            {
                bool bNext = false;

                NAchieveInven.AchieveInstance achieveInst = NAchieveInven.sm_Instance.FindAchieveInstances(m_ArchiveIndex);
                // Example with m_ArchiveStep 2: an instance at step 2 that is Rewarded skips
                // ahead; one at step 2 in any other state keeps the guide going; a missing
                // instance or one at step 3 also skips ahead.
                if (achieveInst != null && achieveInst.Step == m_ArchiveStep)
                {
                    if (achieveInst.State == NAchieveState.Rewarded) bNext = true;
                }
                else
                {
                    bNext = true;
                }

                if( bNext)
                {
                    m_TutoStepGui.SetTutoElement(4);
                    // Returns at once after the jump, so the switch below does not run in this
                    // frame.
                    return;
                }
            }
        }

        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 1:
                if (m_BtnNextObj != null && NSceneLobbyRootGui.sm_Instance != null && NSceneLobbyRootGui.sm_Instance.m_BtnSchool != null)
                {
                    // Keeps the next button over the lobby's school button every frame.
                    m_BtnNextObj.transform.position = NSceneLobbyRootGui.sm_Instance.m_BtnSchool.transform.position;
                }

                // If the player opens the school dialog directly, the element advances as though
                // the button had been pressed.
                if (NAdventureSchoolDlgGui.sm_Instance != null)
                {
                    OnClick_NextTutoElement();
                }
                break;
            case 3:
                // Two-phase wait: the dialog must first be seen open before its absence counts.
                // Otherwise element 3 would advance immediately, before the result dialog had ever
                // appeared.
                if (m_TakeRewardStep == 1)
                {
                    if (NAchieveRewardResultDlg.sm_Instance != null)
                    {
                        m_TakeRewardStep = 2;
                    }
                }
                if (m_TakeRewardStep == 2)
                {
                    if (NAchieveRewardResultDlg.sm_Instance == null)
                    {
                        OnClick_NextTutoElement();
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
            case 1:
                // If the school dialog is already open when element 1 begins, the button is hidden
                // and the element is skipped.
                if (NAdventureSchoolDlgGui.sm_Instance != null)
                {
                    if (m_BtnNextObj != null)
                    {
                        m_BtnNextObj.SetActive(false);
                    }

                    OnClick_NextTutoElement();
                }
                break;
            case 2:
                break;
            case 3:
                // Arms the two-phase wait that Update runs for element 3.
                m_TakeRewardStep = 1;
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                break;
            case 7:
                break;
            case 8:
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
            case 1:
                if(NSceneLobbyRootGui.sm_Instance)
                {
                    NSceneLobbyRootGui.sm_Instance.OnClick_AdvSchoolDlg();
                }
                break;
            case 2:
                // The reward is taken from the detail view first, and the dialog is then closed in
                // the same click. The close runs even when there is no detail view.
                if (NAdventureSchoolDlgGui.sm_Instance && NAdventureSchoolDlgGui.sm_Instance.m_DetailView)
                {
                    NAdventureSchoolDlgGui.sm_Instance.m_DetailView.OnClick_TakeReward();
                }
                if (NAdventureSchoolDlgGui.sm_Instance)
                {
                    NAdventureSchoolDlgGui.sm_Instance.OnClick_Close();
                }
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                if (NSceneLobbyRootGui.sm_Instance != null && NSceneLobbyRootGui.sm_Instance.m_TgRtFolder != null)
                {
                    NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value = true;
                }
                break;
            case 6:
                break;
            case 7:
                break;
            case 8:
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
