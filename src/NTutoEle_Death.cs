/*
 * Beyond the base calls, this tutorial element does only two things: it settles the reward when
 * element 4 is advanced, and on finishing it asks the survival manager to change back to its
 * previous scene stage.
 */
using UnityEngine;


public class NTutoEle_Death : NTutoElementGui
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

		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0 :
			break;
		}
	}

	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}

	public override void OnFinishTutorial()
	{
		if (NSurvivalManager.sm_Instance != null)
		{
			NSurvivalManager.sm_Instance.ChangeToPreSceneStage();
		}
	}

	public override void OnFinishTalk()
	{
	}

	public override bool DoNextTutoElement()
	{
		switch (m_TutoStepGui.TutoElementIndex)
		{
		case  0 :
			break;

		// 보상 처리
		case  4 :
			// A configured reward opens the reward dialog; otherwise a nonzero tutorial index
			// starts the session's tutorial-clear coroutine.
			if (NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
			{
				NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
			}
			else
			{
				int		tutoIndex	= NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
				if (tutoIndex != 0)
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(tutoIndex));
				}
			}
			break;
		}

		return	true;
	}
}
