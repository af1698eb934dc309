/*
 * Runs a short three-element lobby tutorial. When element 2 advances, the lobby root GUI and the
 * player head-up GUI are hidden before the reward dialog or clear request. OnFinishTutorial turns
 * both back on and opens the attendance window.
 */
using UnityEngine;

/// <summary>
/// tuto_Intro__35[Intro__35]
/// </summary>
public class NTutoEle_Intro35 : NTutoElementGui
{
	#region Start&Update
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
	}
	#endregion

	#region DisableProperty
	public override void BeginTutoElement( NTutoStepGui prentTutoStepGui )
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch( m_TutoStepGui.TutoElementIndex )
		{
		case 0:
			break;

		case 1:
			break;
		case 2:
			break;
		}
	}
	
	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}
	public override void OnFinishTutorial()
	{
		if( NSceneLobbyRootGui.sm_Instance != null )
		{
			// The lobby root is reactivated before OnClick_OpenAttendence is called on it.
			NSceneLobbyRootGui.sm_Instance.gameObject.SetActive(true);
			NSceneLobbyRootGui.sm_Instance.OnClick_OpenAttendence();
		}

		if( NLobbyManager.sm_Instance != null )
		{
			NLobbyManager.sm_Instance.ShowPlayerHeadUpGui(true);
		}
	}
	public override void OnFinishTalk()
	{
	}
	public override bool DoNextTutoElement()
	{
		switch( m_TutoStepGui.TutoElementIndex )
		{
		case 2:
		{
			// Both the lobby and the head-up GUI are hidden so that only the reward or clear flow
			// remains on screen until OnFinishTutorial restores them.
			if( NSceneLobbyRootGui.sm_Instance != null )
			{
				NSceneLobbyRootGui.sm_Instance.gameObject.SetActive(false);
			}

			if( NLobbyManager.sm_Instance != null )
			{
				NLobbyManager.sm_Instance.ShowPlayerHeadUpGui(false);
			}

			if( NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null )
			{
				NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
			}
			else
			{
				int nTutorialIdx = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
				// An index of 0 sends no clear request.
				if( nTutorialIdx != 0 )
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(nTutorialIdx));
				}
			}

		}
			break;
		}
		
		return true;
	}
	#endregion
}
