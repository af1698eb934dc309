
/*
 * Drives a raid guide that adds nothing to the base element behaviour except at element 4, where
 * the reward or clear is handled. DoNextTutoElement returns true for every index, so no raid
 * element refuses to advance.
 */
using UnityEngine;

public class NTutoEle_Raid : NTutoElementGui
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
    {
        base.BeginTutoElement(prentTutoStepGui);

        // Only element 0 has a case here, and it does nothing beyond the base setup.
        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 0:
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
                break;
            case 2:
                break;
            case 3:
                break;
            // Reached only at element 4. With no reward and a tutorial index of 0, no reward
            // dialog opens and no clear request is sent.
            case 4:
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
