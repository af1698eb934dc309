/*
 * Shows one card in a popup with actions for the invade troop. InitInvadeTroop stores the card,
 * instantiates its card view, and shows either the join button or the leave button depending on
 * whether the card already holds an invade deck slot. The click handlers act on the stored card.
 * Joining checks period expiry and notifies the root scene GUI. Leaving starts a session coroutine
 * to change the troop. The detail button records the card in the session and switches to the
 * detail view.
 */
using UnityEngine;
public class NPanelInvadeTroopDlg : NGuiBase
{
	public GameObject m_BtnTroopInObj;
	public GameObject m_BtnTroopOutObj;
	public GameObject m_CardInfoPrefab;
	public GameObject m_CardInfoParent;
	/// <summary>
	/// Set only by InitInvadeTroop with a non-null card; the click handlers need it to be set
	/// first.
	/// </summary>
	protected NCardInstance m_CardInst;

	// Use this for initialization
	protected override void Start () {
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void InitInvadeTroop(NCardInstance cardInst)
	{
		// A null card leaves the popup untouched, with no view and no button change.
		if ( cardInst == null )
		{
		    return;
		}

		m_CardInst = cardInst;

		if ( m_CardInfoPrefab != null &&
			 m_CardInfoParent != null )
		{
			GameObject cardGui = AddChild( m_CardInfoParent, m_CardInfoPrefab);
            if (cardGui != null)
            {
				NUpdateCardInstInfo cardInfo = cardGui.GetComponent<NUpdateCardInstInfo>();
				if(cardInfo != null)
				{
					cardInfo.Card_Inst = cardInst;
				}
			}
		}

		// tog troop
		if ( cardInst.GetDeckSlotPos( TroopType.Troop_Invade ) > 0 )
		{
			if ( m_BtnTroopInObj != null )
			{
				m_BtnTroopInObj.SetActive(false);
			}

			if ( m_BtnTroopOutObj != null )
			{
				m_BtnTroopOutObj.SetActive(true);
			}			
		}
		else
		{
			if ( m_BtnTroopInObj != null )
			{
				m_BtnTroopInObj.SetActive(true);
			}

			if ( m_BtnTroopOutObj != null )
			{
				m_BtnTroopOutObj.SetActive(false);
			}
		}
	}

	public void OnClick_TroopIn()
	{
		// An expired card gets a notice and the popup stays open.
		if ( m_CardInst.GetPeriodEndCheck() == true )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize( "Label_Common_Notify" ), NUtil.Localize("Period_MSG_CantParticipate"), null, string.Empty);
			return;
		}

		if( NSceneInvadeRootGui.sm_Instance )
		{
			NSceneInvadeRootGui.sm_Instance.UpdateInvadeTroopIn(false);
		}

		OnClick_Close();
	}

	public void OnClick_TroopOut()
	{
		NTroopsNo tromapNo = m_CardInst.GetTroopNo(TroopType.Troop_Invade);

		if( NSession.sm_Session != null)
        {
            NSession.sm_Session.StartCoroutine(
                NSession.sm_Session.Process_TroopsCardChange(
					m_CardInst,
					TroopType.Troop_Invade,
					tromapNo, 0)
				);
        }

		OnClick_Close();
	}

	public void OnClick_HeroDetail()
	{
		if ( m_CardInst == null)
		{
			return;
		}
		
		if(NSession.sm_Session)
        {
            // The card's card_seq is stored as a string together with the HeroDetail action before
            // the view changes, and the left toggle is reserved as Troop.
            NSession.sm_Session.SelectCardGuid = m_CardInst.BaseInfo.card_seq.ToString();
            NSession.sm_Session.SessionAction = NSessionAction.SessionAction_HeroDetail;

        	if(NInvadeManager.sm_Instance)
        	{
            	NInvadeManager.sm_Instance.ChangeToDetail();
        	}
		
			NSceneInvadeRootGui.LeftToggleReservation = NSceneInvadeRootGui.ToggleEnum.Troop;
        }

		OnClick_Close();
	}
}
