/*
 * Ties a tutorial step to the adventure school popup's current object. Three inspector-set step
 * numbers select elements, where 0 turns a behaviour off. Every frame and on each advance, it
 * copies the popup object's Unit, Step and DataKey into m_AdcSchoolObjGui and refreshes it. On the
 * reward and shortcut elements, Update keeps the Next button over the popup object, and advancing
 * clicks the shortcut or takes the reward. Advancing on the open-tab element turns on the lobby's
 * folder toggle.
 */
using UnityEngine;

public class NTutoEle_ToAdvSchool : NTutoElementGui
{
	/// <summary>
	/// Each step number is 1-based: a value of N acts on element index N-1, so 3 means index 2; a
	/// value of 0 or less disables it.
	/// </summary>
	public int m_AttachRewardEleStep;
	public int m_AttachShotCutEleStep;
	public int m_OpenTabStep;

	/// <summary>
	/// Tutorial-side display that mirrors the popup's current adventure object.
	/// </summary>
	public NAdventureSchoolObjGui m_AdcSchoolObjGui;

	public NTutoEle_ToAdvSchool()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		if (NAdventureSchoolPopup.sm_Instance != null && NAdventureSchoolPopup.sm_Instance.m_AdvObject != null && m_AdcSchoolObjGui != null)
		{
			m_AdcSchoolObjGui.Unit = NAdventureSchoolPopup.sm_Instance.m_AdvObject.Unit;
			m_AdcSchoolObjGui.Step = NAdventureSchoolPopup.sm_Instance.m_AdvObject.Step;
			m_AdcSchoolObjGui.DataKey = NAdventureSchoolPopup.sm_Instance.m_AdvObject.DataKey;
			m_AdcSchoolObjGui.UpdateGui();
		}

		// Example: with m_AttachRewardEleStep = 3 at element index 2, an object already Achieved
		// or Rewarded jumps the step to element 3 without a click. The early return then skips
		// moving the button this frame.
		if (m_AttachRewardEleStep > 0 && (m_AttachRewardEleStep - 1) == m_TutoStepGui.TutoElementIndex)
		{
			if (NAdventureSchoolPopup.sm_Instance != null && NAdventureSchoolPopup.sm_Instance.m_AdvObject != null)
			{
				if (NAdventureSchoolPopup.sm_Instance.m_AdvObject.State == NAchieveState.Achieved || NAdventureSchoolPopup.sm_Instance.m_AdvObject.State == NAchieveState.Rewarded)
				{
					m_TutoStepGui.SetTutoElement(m_AttachRewardEleStep);
					return;
				}
			}
		}

		// Same condition as above, reached only when the object is not yet Achieved or Rewarded.
		if (m_AttachRewardEleStep > 0 && (m_AttachRewardEleStep - 1) == m_TutoStepGui.TutoElementIndex)
		{
			if (NAdventureSchoolPopup.sm_Instance != null && NAdventureSchoolPopup.sm_Instance.m_AdvObject != null && m_BtnNextObj != null)
			{
				m_BtnNextObj.transform.position = NAdventureSchoolPopup.sm_Instance.m_AdvObject.transform.position;
			}
		}

		if (m_AttachShotCutEleStep > 0 && (m_AttachShotCutEleStep - 1) == m_TutoStepGui.TutoElementIndex)
		{
			if (NAdventureSchoolPopup.sm_Instance != null && NAdventureSchoolPopup.sm_Instance.m_AdvObject != null && m_BtnNextObj != null)
			{
				m_BtnNextObj.transform.position = NAdventureSchoolPopup.sm_Instance.m_AdvObject.transform.position;
			}
		}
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
		// The three checks are independent, so if step numbers coincide, the shortcut, reward and
		// tab actions all run in that order.
		if (m_AttachShotCutEleStep > 0 && (m_AttachShotCutEleStep - 1) == m_TutoStepGui.TutoElementIndex)
		{
			if (NAdventureSchoolPopup.sm_Instance != null && NAdventureSchoolPopup.sm_Instance.m_AdvObject != null)
			{
				NAdventureSchoolPopup.sm_Instance.m_AdvObject.OnClick_ShortCut();
			}
		}

		if (m_AttachRewardEleStep > 0 && (m_AttachRewardEleStep - 1) == m_TutoStepGui.TutoElementIndex)
		{
			if (NAdventureSchoolPopup.sm_Instance != null && NAdventureSchoolPopup.sm_Instance.m_AdvObject != null)
			{
				NAdventureSchoolPopup.sm_Instance.m_AdvObject.OnClick_TakeReward();
			}
		}

		if (m_OpenTabStep > 0 && (m_OpenTabStep - 1) == m_TutoStepGui.TutoElementIndex)
		{
			if (NSceneLobbyRootGui.sm_Instance != null && NSceneLobbyRootGui.sm_Instance.m_TgRtFolder != null)
			{
				// Sets the lobby's folder toggle on directly instead of waiting for the player to
				// press it.
				NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value = true;
			}
		}

		// Resyncing after the clicks lets any immediate change they make to the popup object's
		// fields show in the mirrored display.
		if (m_AdcSchoolObjGui != null && NAdventureSchoolPopup.sm_Instance != null && NAdventureSchoolPopup.sm_Instance.m_AdvObject != null)
		{
			m_AdcSchoolObjGui.Unit = NAdventureSchoolPopup.sm_Instance.m_AdvObject.Unit;
			m_AdcSchoolObjGui.Step = NAdventureSchoolPopup.sm_Instance.m_AdvObject.Step;
			m_AdcSchoolObjGui.DataKey = NAdventureSchoolPopup.sm_Instance.m_AdvObject.DataKey;
			m_AdcSchoolObjGui.UpdateGui();
		}

		return true;
	}
}
