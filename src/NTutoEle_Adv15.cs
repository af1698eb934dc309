/*
 * Runs an adventure-map tutorial keyed by the parent step's element index. Element 0 hides the
 * root's difficulty objects. Element 1 finds the slot-select GUI for m_StageSlot, keeps the next
 * button over it each frame and clicks the slot on advance. Element 2 hides the start dialog,
 * clears the slot list and settles the reward. Finishing the tutorial turns game acceleration on
 * and presses the start dialog's start action.
 */
using UnityEngine;


public class NTutoEle_Adv15 : NTutoElementGui
{
	public int m_StageSlot;

	/// <summary>
	/// Cached between BeginTutoElement, Update and DoNextTutoElement; while it is null, element 1
	/// returns false and is not advanced.
	/// </summary>
	private NAdventureSlotSelectGui	m_SlotSelectGui;


	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();


		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 1 :
			// The lookup made on entering element 1 can return null, so each frame retries it
			// until a slot GUI is found.
			if (m_SlotSelectGui == null && NSceneAdventureRootGui.sm_Instance != null)
			{
				m_SlotSelectGui = NSceneAdventureRootGui.sm_Instance.FindSlotSelectGui(m_StageSlot);
			}

			if (m_BtnNextObj != null && m_SlotSelectGui != null)
			{
				m_BtnNextObj.transform.position = m_SlotSelectGui.transform.position;
			}
			break;
		}
	}

	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0 :
			if (NSceneAdventureRootGui.sm_Instance != null &&
				NSceneAdventureRootGui.sm_Instance.m_DiffcultyObjList != null)
			{
				foreach (GameObject go in NSceneAdventureRootGui.sm_Instance.m_DiffcultyObjList)
				{
					if (go != null)
					{
						go.SetActive(false);
					}
				}
			}
			break;

		case 1 :
			if (NSceneAdventureRootGui.sm_Instance != null)
			{
				m_SlotSelectGui = NSceneAdventureRootGui.sm_Instance.FindSlotSelectGui(m_StageSlot);
			}
			break;

		case 2 :
			break;
		}
	}

	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}

	public override void OnFinishTutorial()
	{
		NConfigManager.GameAcceleration	= true;

		if (NStartAdventureGameDlg.sm_Instance)
		{
			NStartAdventureGameDlg.sm_Instance.OnClick_StartAdventureGame();
		}
	}

	public override void OnFinishTalk()
	{
	}

	public override bool DoNextTutoElement()
	{
		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0 :
			if (NStartAdventureGameDlg.sm_Instance != null)
			{
				// If the start dialog is already open, element 0 jumps straight to element 4 and
				// returns false instead of the usual true.
				m_TutoStepGui.SetTutoElement(4);
				return false;
			}
			break;

		case 1 :
			if (m_SlotSelectGui != null)
			{
				m_SlotSelectGui.OnClick_SelectSlot();
			}
			else
			{
				return false;
			}
			break;

		case 2 :
			if (NStartAdventureGameDlg.sm_Instance != null)
			{
				NStartAdventureGameDlg.sm_Instance.gameObject.SetActive(false);
			}

			if (NSceneAdventureRootGui.sm_Instance != null)
			{
				NSceneAdventureRootGui.sm_Instance.ClearSlotSelectGuiList();
			}

			// A configured reward opens the reward dialog; otherwise a nonzero tutorial index
			// starts the session's tutorial-clear coroutine, and index 0 starts nothing.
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
