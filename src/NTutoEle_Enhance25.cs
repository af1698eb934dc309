/*
 * Walks the user through enhancing a chosen card once on the enhance screen, then returns to the
 * lobby. In element 0, Update jumps to element 6 if the manager's target player card already has
 * an enhance level above 0. Otherwise it finds the inventory card widget and keeps m_BtnNextObj
 * over it. In element 3, Update advances as soon as the enhance result dialog exists.
 * DoNextTutoElement presses the control for each element in turn: pick the card, press enhance,
 * answer yes, close the result dialog, and in element 6 hide the enhance root and close out the
 * tutorial.
 */
using UnityEngine;

/// <summary>
/// tuto_Enhance_25 [Enhance_25]
/// </summary>
public class NTutoEle_Enhance25 : NTutoElementGui
{
	/// <summary>
	/// Tried first as an index and then as a card group when searching the inventory for the card
	/// widget.
	/// </summary>
	public int m_CardGroup;

	/// <summary>
	/// Card widget found in element 0 and cached; clicking its picture selects the card.
	/// </summary>
	NUpdateCardInstInfo		m_CardInstInfo;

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
		case 0:
			if( NEnhanceManager.sm_Instance != null && NEnhanceManager.sm_Instance.m_TargetPlayer != null )
			{
				// An enhance level above 0 jumps straight to element 6, skipping elements 1 to 5.
				if( NEnhanceManager.sm_Instance.m_TargetPlayer.CardInst.GetCardEnhance() > 0 )
				{
					m_TutoStepGui.SetTutoElement(6);
					return;
				}
			}

			if( m_CardInstInfo == null && NHeroDeckInvenGui.sm_Instance != null )
			{
				// The index lookup is tried first with m_CardGroup; only if it finds nothing is
				// the same value treated as a card group.
				m_CardInstInfo = NHeroDeckInvenGui.sm_Instance.FindCharCardGuiByIndex(m_CardGroup);

				if( m_CardInstInfo == null )
				{
					m_CardInstInfo = NHeroDeckInvenGui.sm_Instance.FindCharCardGuiByGroup(m_CardGroup);
				}

				if( m_CardInstInfo != null && m_BtnNextObj != null )
				{
					NUpdateCardInstInfo cardInstInfo = m_BtnNextObj.GetComponent<NUpdateCardInstInfo>();
					if( cardInstInfo != null )
					{
						cardInstInfo.Card_Inst = m_CardInstInfo.Card_Inst;
					}
				}
			}
			if( m_CardInstInfo != null && m_BtnNextObj != null )
			{
				m_BtnNextObj.transform.position = m_CardInstInfo.transform.position;
			}
			break;
		case 3:
			if( NEnhanceResultDlg.sm_Instance != null )
			{
				// Advances without a user press once NEnhanceResultDlg has an instance, so element
				// 3 needs no click.
				this.m_TutoStepGui.OnClick_NextTutoElement();
			}
			break;
		}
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
		case 3:
			break;
		case 4:
			break;
		case 5:
			break;
		}
	}
	
	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}
	public override void OnFinishTutorial()
	{
		// Clears the session action. The lobby is set as ToSceneStage before LoadToSceneStage is
		// called, and both happen only when an enhance manager exists.
		if( NSession.sm_Session )
		{
			NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
		}

		if( NEnhanceManager.sm_Instance != null )
		{
			if( NSession.sm_Session != null )
			{
				NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
			}
			NEnhanceManager.sm_Instance.LoadToSceneStage();
		}
	}
	public override void OnFinishTalk()
	{
	}
	public override bool DoNextTutoElement()
	{
		switch( m_TutoStepGui.TutoElementIndex )
		{
		case 0:
			// Returns false while the card widget has not yet been found by Update.
			if( m_CardInstInfo != null )
				m_CardInstInfo.OnClick_Pic();
			else
				return false;
			break;
		case 1:
			if( NSceneEnhanceRootGui.sm_Instance != null )
			{
				NSceneEnhanceRootGui.sm_Instance.OnClick_Enhance();
			}
			break;
		case 2:
			if( NYNMessageBox.sm_Instance != null )
			{
				NYNMessageBox.sm_Instance.OnClick_Yes();
			}
			break;
		case 3:
			break;
		case 4:
			if( NEnhanceResultDlg.sm_Instance != null )
			{
				NEnhanceResultDlg.sm_Instance.OnClick_Close();
			}
			break;
		case 5:
			break;
		case 6:
			if( NSceneEnhanceRootGui.sm_Instance != null )
			{
				NSceneEnhanceRootGui.sm_Instance.gameObject.SetActive(false);
			}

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
			break;
		}
		
		return true;
	}
	#endregion
}
