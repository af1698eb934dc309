/*
 * Adds no work of its own for Start, Update or Begin; their element 0 cases are empty. Advancing
 * from element 1 sets the saved adventure world and chapter to 1 and switches the lobby to
 * adventure mode if a lobby manager exists. It returns true for every element.
 */
using UnityEngine;

public class NTutoEle_ToAdv20 : NTutoElementGui
{
	public NTutoEle_ToAdv20()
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
		case 1:
		{
			// Only world and chapter are reset here; the saved stage and difficulty keep their
			// current values.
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
