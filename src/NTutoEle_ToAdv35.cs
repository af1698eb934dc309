/*
 * Advancing from element 3 sets the saved adventure world and chapter to 1 and, when a lobby
 * manager exists, switches the lobby to adventure mode. Start, Update, Begin and End only call the
 * base element, and every advance returns true.
 */
using UnityEngine;

public class NTutoEle_ToAdv35 : NTutoElementGui
{
	public NTutoEle_ToAdv35()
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
			break;
		}
	}

	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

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
		case 3:
		{
			// The saved stage and difficulty keep their values; only world and chapter are reset.
			NUserInstance.sm_Instance.LastAdvWorld = 1;
			NUserInstance.sm_Instance.LastChapter = 1;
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
