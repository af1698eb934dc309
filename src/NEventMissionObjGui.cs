/*
 * Shows one step of a stepped event mission bound to an achievement unit. State compares this
 * object's Step with the unit's step: earlier steps read as Rewarded, later ones as None, and the
 * current one uses the base state. UpdateGui shows the mission objects up to one step ahead, the
 * reward marker only when complete, and enables the shortcut only for steps already reached.
 * OnClick_Detail opens the detail dialog for the visible steps only.
 */
using UnityEngine;

public class NEventMissionObjGui : NAchieveObjectGui {
	public GameObject[] m_Mission = null;
	public GameObject m_Reward = null;
	public Transform m_MoveTarget = null;

	int m_DataKey;
	ushort m_Step;

	#region properties
	public override int DataKey {
		get { return m_DataKey; }
		set { m_DataKey = value; }
	}
	public override ushort Step {
		get { return m_Step; }
		set { m_Step = value; }
	}
	public override NAchieveState State {
		get {
			if( null != Unit ) {
				if( Unit.Step > Step ) {
					return NAchieveState.Rewarded;
				}
				if( Unit.Step < Step ) {
					return NAchieveState.None;
				}
			}
			return base.State;
		}
	}
	#endregion
	public override void UpdateGui() {
		base.UpdateGui();
		bool bFlag = true;
		if( null != Unit ) {
			// Example: a unit at step 2 shows the mission objects for steps up to 3.
			bFlag = ( Unit.Step + 1 ) >= Step;
		}
		if( null != m_Mission ) {
			for( int i = 0; i < m_Mission.Length; i++ ) {
				if( null != m_Mission[i] ) {
					m_Mission[i].SetActive( bFlag );
				}
			}
		}
		if( null != m_Reward ) {
			m_Reward.SetActive( State == NAchieveState.Complete );
		}
		
		bool bShortcut = false;
		if( null != Unit ) {
			bShortcut = ( Step <= Unit.Step );
		}
		if( null != m_Shortcut ) {
			m_Shortcut.enabled = bShortcut;
			m_Shortcut.SetState( bShortcut ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true );
		}
	}

#region GUI delegate
	public void OnClick_Detail() {
		bool bFlag = true;
		if( null != Unit ) {
			bFlag = ( Unit.Step + 1 ) >= Step;
		}
		if( !bFlag ) {
			return;
		}
		NAchieveDetailDlgGui daDlgGui = null;
		if( null == NAchieveDetailDlgGui.sm_Instance
			&& null != NManagerBase.sm_BaseInstance
			)
		{
			// A detail dialog is pushed only when none is open, and only a dialog created here
			// gets UpdateGui.
			GameObject DlgGO = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/achievement/NAchieveDetailDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep );
			if( null != DlgGO ) {
				daDlgGui = DlgGO.GetComponent<NAchieveDetailDlgGui>();
			}
		}
		if( null != daDlgGui ) {
			daDlgGui.UpdateGui( Unit, Step );
		}
	}
#endregion
}
