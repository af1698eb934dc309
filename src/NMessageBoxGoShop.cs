/*
 * A message box offering to go to the ticket page of the shop, with only one registered at a time.
 * OpenMessagGoShop pushes the prefab, then sets its text and optional close callback. Start closes
 * any box already registered, so the newest box replaces it.
 */
using UnityEngine;

public class NMessageBoxGoShop : NGuiBase
{
	//////////////////////////////////////////////////////////////////////////
	public static NMessageBoxGoShop sm_Instance = null;
	//////////////////////////////////////////////////////////////////////////

	public static NMessageBoxGoShop OpenMessagGoShop(string txMessage, NEventDelegate CloseEvent = null)
	{
		NMessageBoxGoShop mb = null;
		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/msg/NPanelMessageBoxGoShop.prefab");
		if(obj != null)
		{
			mb = obj.GetComponent<NMessageBoxGoShop>();
		}
		if(mb != null)
		{
			mb.MESSAGE = txMessage;
			// The close callback fires only from OnClick_Close, not when the user chooses to go to
			// the shop.
			mb.m_EventClose = CloseEvent;
		}

		return mb;
	}
	public UILabel m_TextMessage;
	public string MESSAGE
	{
		get
		{
			if(m_TextMessage != null)
			{
				return m_TextMessage.text;
			}
			return null;
		}
		
		set
		{
			if(m_TextMessage != null)
			{
				m_TextMessage.text = value;
			}
		}
	}
	[HideInInspector]
	public NEventDelegate m_EventClose = null;
	//////////////////////////////////////////////////////////////////////////

	protected override void Start()
	{
		base.Start();
		if(sm_Instance != null)
		{
			sm_Instance.CloseMessageBox();
		}

		sm_Instance = this;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}

	//////////////////////////////////////////////////////////////////////////
	public void CloseMessageBox()
	{
		if(gameObject != null)
		{
			Destroy(gameObject);
		}
		// The callback is cleared here so a closed box cannot run it again.
		m_EventClose = null;
		sm_Instance = null;
	}
	
	public void OnClick_GoShop()
	{

		// The page is set before the scene check, so both paths below see the requested page.
		NShopInven.sm_Instance.TryShopPage = NShopPage.ShopPage_Ticket;

		// 씬이 샵이면 tab_type 설정 및 gui 설정 하기
		if(NSceneShopRootGui.m_Instance != null)
		{
			NSceneShopRootGui.m_Instance.UpdateSceneShopRootGui();
		}
		else if(NManagerBase.sm_BaseInstance != null)
		{
			// When not already in the shop scene, the target scene is recorded first and then
			// loaded.
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
			NManagerBase.sm_BaseInstance.LoadToSceneStage();
		}

		CloseMessageBox();
	}

	public override void OnClick_Close()
	{
		if(m_EventClose != null)
		{
			m_EventClose.Execute();
		}
		
		CloseMessageBox();
	}

}
