/*
 * Runs an adventure-map tutorial keyed by the parent step's element index. Element 0 hides the
 * root's difficulty objects, and element 1 tracks and clicks the slot-select GUI for m_StageSlot.
 * Element 2 presses the start dialog's start action. Finishing the tutorial presses that start
 * action too, provided the dialog exists.
 */
using UnityEngine;


public class NTutoEle_Adv20 : NTutoElementGui
{
	public int m_StageSlot;

	/// <summary>
	/// Filled on entering element 1 or by Update's per-frame retry; while it is null, element 1
	/// returns false and does not advance.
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
			if (m_SlotSelectGui == null && NSceneAdventureRootGui.sm_Instance != null)
			{
				m_SlotSelectGui = NSceneAdventureRootGui.sm_Instance.FindSlotSelectGui(m_StageSlot);
			}

			if (m_BtnNextObj != null && m_SlotSelectGui != null)
			{
				// Keeps the next button on top of the slot and follows it if the slot GUI moves.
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
				// If the start dialog is already open, element 0 goes straight to element 4 and
				// returns false rather than true.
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
			if (NStartAdventureGameDlg.sm_Instance)
			{
				NStartAdventureGameDlg.sm_Instance.OnClick_StartAdventureGame();
			}
			break;
		}

		return	true;
	}
}
