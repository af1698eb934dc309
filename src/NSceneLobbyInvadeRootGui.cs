/*
 * Drives the invade lobby's root GUI: three deck buttons show the matching troop panel and respawn
 * that deck in the lobby scene, and a warning object is shown when the target deck holds no card
 * data. It also opens the dialogs for paying to find the next opponent and for confirming the
 * start of an invasion. Confirming a new search clears the stored target info before the session
 * starts the match search. Awake sets the static instance and OnDestroy clears it.
 */
using UnityEngine;

public class NSceneLobbyInvadeRootGui : NSceneRootGuiBase
{
	public static NSceneLobbyInvadeRootGui sm_Instance = null;
	
	public UIToggle[]					m_InvadeDeckToggles;
	public GameObject[] 				m_TroopList;
	public GameObject					m_DeckWarnObj;
	public NUpdateUserInfoGui 			m_UserInfoGui;

	protected override void Awake()
	{
		base.Awake ();
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start ();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy ();
		sm_Instance = null;
	}
	
	public void SetInvadeDeckToggles(int index)
	{
		// Acts only when the toggle at that index is on; the 0-based index becomes deck number
		// 1–3.
		if(m_InvadeDeckToggles != null && index < m_InvadeDeckToggles.Length && m_InvadeDeckToggles[index] != null &&
		   m_InvadeDeckToggles[index].value == true	)
		{
			UpdateSceneLobbyInvadeRootGui(index + 1);
			
			if(NLobbyManager.sm_Instance)
				NLobbyManager.sm_Instance.SpawnMainDeckForInvade(index + 1);
		}
	}
	
	public void OnClick_NextInvade()
	{
		GameObject pop_objDlg = null;
		if(NLobbyManager.sm_Instance)
			pop_objDlg = NLobbyManager.sm_Instance.PushDialog("bundle/gui/shop/NOkPriceDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
		
		if(pop_objDlg != null)
		{
			// Fixed gold price shown in the confirm dialog for searching another opponent.
			int kNextInvadeGold = 250;
			
			NOkPriceDlg pop_Dlg = pop_objDlg.GetComponent<NOkPriceDlg>();
			if(pop_Dlg != null)
			{
				// The dialog calls back OnClick_NextInvade_Yes on this object by name, so renaming
				// that method breaks the callback.
				pop_Dlg.SetEvent(this, "OnClick_NextInvade_Yes");
				pop_Dlg.m_strCaption = NUtil.Localize("다음 상대");
				pop_Dlg.m_strBtnDesc = NUtil.Localize("찾기");
				pop_Dlg.m_strContent = NUtil.Localize("다음상대찾기메세지");
				pop_Dlg.m_GoldPrice = kNextInvadeGold;
			}
		}
	}
	public void OnClick_NextInvade_Yes()
	{
		if(NInvadeInven.sm_Instance != null)
		{
			// The current target's info is dropped before the session starts searching for a new
			// match.
			NInvadeInven.sm_Instance.InvadeTargetInfo.Clear();
		}

		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeFindMatch());
	}
	
	public void OnClick_StartInvade()
	{
		NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("침략여부확인"),
		                             this, "OnClick_StartInvade_Yes",
		                             null, string.Empty);
	}
	
	public void OnClick_StartInvade_Yes()
	{
		if(NStageInstance.sm_Instance)
			NStageInstance.sm_Instance.SendStartInvadeGame();
	}
	
	public void OnClick_ChangePreStage()
	{
		if(NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangePreStage();
	}
	
	public void OnClick_ShowTroop1()
	{
		SetInvadeDeckToggles(0);
	}
	
	public void OnClick_ShowTroop2()
	{
		SetInvadeDeckToggles(1);
	}
	
	public void OnClick_ShowTroop3()
	{
		SetInvadeDeckToggles(2);
	}
	
	private void UpdateSceneLobbyInvadeRootGui(int deckNum)
	{
		UpdateInvateUserInfo();
		
		// The deck number is clamped to 1–3. For example, deck 2 activates m_TroopList[1] and
		// deactivates every other non-null entry.
		deckNum = Mathf.Clamp(deckNum, 1, 3);
		if(m_TroopList != null)
		{
			for(int i=0 ; i < m_TroopList.Length ; ++i)
			{
				if(m_TroopList[i] == null)
					continue;
				
				if(i+1 == deckNum)
					m_TroopList[i].SetActive(true);
				else
					m_TroopList[i].SetActive(false);
			}
		}
		
		if(m_DeckWarnObj)
		{
			bool haveData = false;
			NCardInstance[] invadeDeckInfo = null;
			
			if(NSession.sm_Session && NInvadeInven.sm_Instance)
			{
				invadeDeckInfo = NInvadeInven.sm_Instance.InvadeTargetInfo.m_TroopDic.GetDeckCardArray(TroopType.Troop_Invade, (NTroopsNo)deckNum);
			}
			
			if(invadeDeckInfo != null)
			{
				// A single card with data is enough to hide the warning; a null array or an
				// all-empty deck shows it.
				foreach(NCardInstance order in invadeDeckInfo)
				{
					if (order != null && order.m_CardData != null)
					{
						haveData = true;
						break;
					}
				}
			}
			
			if(haveData == true)
				m_DeckWarnObj.SetActive(false);
			else
				m_DeckWarnObj.SetActive(true);
		}
	}
	
	public void UpdateInvateUserInfo()
	{
		if(NSession.sm_Session == null || m_UserInfoGui == null || NInvadeInven.sm_Instance == null || NInvadeInven.sm_Instance.InvadeTargetInfo == null)
		   return;
	}
}
