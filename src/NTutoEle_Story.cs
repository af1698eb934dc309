/*
 * Steers a story-mode tutorial step. Element 0 hides every difficulty object in the story root.
 * During element 1 the Next button stays over the stage slot chosen by m_StageSlot, and advancing
 * selects that slot. Advancing from element 3 closes the story info dialog and then shows the
 * reward or sends the tutorial clear. Finishing the tutorial moves the story manager back to its
 * previous stage.
 */
using UnityEngine;

public class NTutoEle_Story : NTutoElementGui
{
	// Public Member Variables.
	public	int			m_StageSlot = 0;
	public	UILabel		m_TxCost;

	// Private Member Variabls.
	private	NStorySlotSelectGui		m_SlotSelectGui;
	protected	bool			m_LockHero = false;

	// Public Member Functions.
	public NTutoEle_Story()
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
		case 1:
		{
			// The slot GUI is searched only while the cached reference is null, so later frames
			// just reposition the button.
			if (m_SlotSelectGui == null && NSceneStoryRootGui.sm_Instance != null)
			{
				m_SlotSelectGui = NSceneStoryRootGui.sm_Instance.FindSlotSelectGui(m_StageSlot);
			}

			if (m_BtnNextObj != null && m_SlotSelectGui != null)
			{
				m_BtnNextObj.transform.position = m_SlotSelectGui.transform.position;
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
		{
			// 스테이지 입장 난이도 밑밥 깐다.
			if (NSceneStoryRootGui.sm_Instance != null && NSceneStoryRootGui.sm_Instance.m_DiffcultyObjList != null)
			{
				foreach (var item in NSceneStoryRootGui.sm_Instance.m_DiffcultyObjList)
				{
					if (item != null) item.SetActive(false);
				}
			}
		}
		break;
		case 2:
		{
			if (NSceneStoryRootGui.sm_Instance != null)
			{
				// Element 2 refreshes the cached slot GUI, replacing the one found during element
				// 1.
				m_SlotSelectGui = NSceneStoryRootGui.sm_Instance.FindSlotSelectGui(m_StageSlot);
			}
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
		if (NStoryManager.sm_Instance)
		{
			NStoryManager.sm_Instance.ChangePreStage();
		}
	}

	public override void OnFinishTalk()
	{

	}

	public override bool DoNextTutoElement()
	{
		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 1:
		{
			if (m_SlotSelectGui != null)
			{
				m_SlotSelectGui.OnClick_SelectSlot();
			}
			else
			{
				// This is the only path that returns false, taken while no slot GUI has been
				// found.
				return false;
			}
		}
		break;
		case 3:
		{
			if (NStoryInfomationDlg.sm_Instance)
			{
				NStoryInfomationDlg.sm_Instance.gameObject.SetActive(false);
			}
			// With a reward configured the reward dialog is pushed; otherwise the clear coroutine
			// starts only for a nonzero tutorial index.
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
