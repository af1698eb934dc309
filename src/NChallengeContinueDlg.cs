/*
 * Confirms a repeated run of challenge (PvP) matches: the cost label shows the dagger decrease
 * constant, and ChanllengeContinue sets up repeat play for the Challenge mode, adds stop
 * conditions, starts the first match and closes the dialog.
 */
using UnityEngine;

#region NPanelChallengeContinueDlg
public class NChallengeContinueDlg : NGuiBase
{
	public UILabel			m_txCost;
	public UIToggle			m_checkLose;
	public UIToggle			m_checkRankUp;
	public UIToggle			m_checkRankDown;

	protected override void Start()
	{
		base.Start();

		m_txCost.text = NConstantsCS.FiveDefine.DaggerDecreaseCount.ToString();
	}

	public void OnToggle_Lose()
	{
	}

	public void OnToggle_RankUp()
	{
	}

	public void OnToggle_RankDown()
	{
	}

	public void ChanllengeContinue()
	{
		if (NRepeatGameInven.sm_Instance != null)
		{
			NRepeatGameInven.sm_Instance.SetRepeatGame(NGameMode.Challenge);
			// The repeat-count limit is always added; the checked toggles add a defeat limit and a
			// stop on PvP promotion or demotion after one occurrence.
			NRepeatGameInven.sm_Instance.AddStopOption(NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount, (uint)NConstants.CHALLENGE_REPEAT_COUNT_MAX);

			if (m_checkLose != null && m_checkLose.value)
			{
				NRepeatGameInven.sm_Instance.AddStopOption(NRepeatGameInven.RepeatStopOption.StopOption.Defeat, (uint)NConstants.CHALLENGE_REPEAT_FAILED_COUNT);
			}
			if (m_checkRankUp != null && m_checkRankUp.value)
			{
				NRepeatGameInven.sm_Instance.AddStopOption(NRepeatGameInven.RepeatStopOption.StopOption.PromotionPvp, (uint)1);
			}
			if (m_checkRankDown != null && m_checkRankDown.value)
			{
				NRepeatGameInven.sm_Instance.AddStopOption(NRepeatGameInven.RepeatStopOption.StopOption.DemotionPvp, (uint)1);
			}
			if (NStageInstance.sm_Instance != null)
			{
				NStageInstance.sm_Instance.SendStartPvpGame();
			}
		}

		// Closing happens even when the repeat inventory is absent and nothing was started.
		OnClick_Close();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void OnClick_Close()
	{
		base.OnClick_Close();
	}
}
#endregion
