/*
 * Adventure-map tutorial keyed by the parent step's element index that keeps no cached slot
 * reference. Element 0 hides the root's difficulty objects. Element 1 looks up the slot-select GUI
 * for m_StageSlot afresh in every frame and again on advance. Element 2 presses the start dialog's
 * start action.
 */
using UnityEngine;


public class NTutoEle_Adv25 : NTutoElementGui
{
	public int m_StageSlot;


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
			if (m_BtnNextObj != null && NSceneAdventureRootGui.sm_Instance != null)
			{
				// Looked up every frame, so a slot GUI that is created or replaced later is still
				// followed.
				NAdventureSlotSelectGui	slotSelectGui	= NSceneAdventureRootGui.sm_Instance.FindSlotSelectGui(m_StageSlot);
				if (slotSelectGui != null)
				{
					m_BtnNextObj.transform.position = slotSelectGui.transform.position;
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
				// If the start dialog is already open, element 0 goes to element 3 and returns
				// false.
				m_TutoStepGui.SetTutoElement(3);
				return false;
			}
			break;

		case 1 :
			NAdventureSlotSelectGui	slotSelectGui	= NSceneAdventureRootGui.sm_Instance.FindSlotSelectGui(m_StageSlot);
			if (slotSelectGui != null)
			{
				// A missing slot GUI is simply skipped, and the element still returns true.
				slotSelectGui.OnClick_SelectSlot();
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
