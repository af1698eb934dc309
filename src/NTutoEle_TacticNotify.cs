/*
 * Leaves everything to the base element except advancing from element 2. There it hides the story
 * info dialog if present, then shows the tutorial reward dialog or, when no reward is set and the
 * tutorial index is nonzero, starts the session's tutorial-clear coroutine. Every call to
 * DoNextTutoElement returns true.
 */
using UnityEngine;

public class NTutoEle_TacticNotify : NTutoElementGui
{
	public NTutoEle_TacticNotify()
	{
	}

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
		case 2:
		{
			if (NStoryInfomationDlg.sm_Instance)
			{
				NStoryInfomationDlg.sm_Instance.gameObject.SetActive(false);
			}
			if (NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
			{
				NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
			}
			else
			{
				int nTutoIndex = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
				if (nTutoIndex != 0)
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(nTutoIndex));
				}
			}
		}
		break;
		}

		return true;
	}
}
