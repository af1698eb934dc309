/*
 * Runs the invade introductory tutorial. In element 4, DoNextTutoElement loads and pushes
 * NPanelInvadeStartDlg and hides m_BtnNextObj, and Update shows the button again once that dialog
 * has an instance. Element 6 closes the dialog, and element 7 shows the reward dialog or sends the
 * clear request.
 */
using UnityEngine;

/// <summary>
/// tuto_Invade_1[Invade_1][침공전 입문 튜토리얼]
/// </summary>
public class NTutoEle_Invade : NTutoElementGui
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

		switch( m_TutoStepGui.TutoElementIndex )
		{
		//"쉽다"를 클릭
		case 4:
		{
			// Checked each frame; the button is reactivated only once the pushed start dialog
			// exists, so it stays hidden while the dialog loads.
			if( m_BtnNextObj != null && !m_BtnNextObj.activeSelf )
			{
				if( NPanelInvadeStartDlg.sm_Instance != null )
				{
					m_BtnNextObj.SetActive(true);
				}
			}
		}
			break;
		}
	}
	#endregion

	#region
	public override void BeginTutoElement( NTutoStepGui prentTutoStepGui )
	{
		base.BeginTutoElement( prentTutoStepGui );
		
		switch( m_TutoStepGui.TutoElementIndex )
		{
			case 0:
				break;
			case 1:
				break;
			case 2:
				break;
			case 3:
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
		switch( m_TutoStepGui.TutoElementIndex )
		{
			case 0:
				break;
			case 4:
				// The dialog prefab is loaded from this bundle path with the Mortality_LoadStep
				// caching type.
				NInvadeManager.sm_Instance.PushDialog( "bundle/gui/invade/NPanelInvadeStartDlg.prefab", GameLoad.CachingType.Mortality_LoadStep );
				if( m_BtnNextObj )
				{
					m_BtnNextObj.SetActive(false);
				}
				break;
			case 6:
				if( NPanelInvadeStartDlg.sm_Instance != null )
				{
					NPanelInvadeStartDlg.sm_Instance.OnClick_Close();
				}
				break;
			case 7:
			{
				if( NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null )
				{
					NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
				}
				else
				{
					int nTutorialIdx = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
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
