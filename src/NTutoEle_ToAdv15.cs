/*
 * During element 0 it waits one second of unscaled time and then pushes the tutorial skip dialog.
 * Advancing from element 3 resets the saved adventure position to world 1, chapter 1, stage 1 at
 * difficulty 0, sets the last deck to 1, and switches the lobby to adventure mode when a lobby
 * manager exists.
 */
using UnityEngine;

public class NTutoEle_ToAdv15 : NTutoElementGui
{
	/// <summary>
	/// Seconds left before the skip dialog; set to 1 when element 0 begins and counted down only
	/// while positive, so the dialog is pushed once per begin.
	/// </summary>
	protected float m_WaitTime;

	public NTutoEle_ToAdv15()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0:
			if (m_WaitTime > 0)
			{
				// Unscaled delta time keeps the countdown running even when Time.timeScale is 0 or
				// slowed.
				m_WaitTime -= Time.unscaledDeltaTime;
				if (m_WaitTime <= 0)
				{
					m_WaitTime = 0;
					// Clamping to 0 before the push stops the positive check from passing again on
					// later frames.
					NTutorialManagerGui.sm_Instance.PushTutoSkipDlg();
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
			m_WaitTime = 1;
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
		case 3:
		{
			// 모험모드 챕터 1, 1-1로 강제 이동 시킨다.
			NUserInstance.sm_Instance.LastAdvWorld = 1;
			NUserInstance.sm_Instance.LastChapter = 1;
			NUserInstance.sm_Instance.LastAdvStage = 1;
			NUserInstance.sm_Instance.LastLevelOfDifficulty = 0;

			// 모험모드튜토리얼에서 선택되는 덱은 1번 덱으로 고정시킨다.
			NConfigManager.LastDeck = 1;
			if (NLobbyManager.sm_Instance)
			{
				NLobbyManager.sm_Instance.ChangeToAventure();
			}
		}
		break;
		}

		return true;
	}
}
