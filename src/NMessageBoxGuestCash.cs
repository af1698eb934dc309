/*
 * A message box for one cash product, offering either to purchase it or to open account linking in
 * the game options. OpenMessagGuestCash stores the product index that the purchase button later
 * uses. Start closes any previously registered box, so only the newest box stays registered.
 */
using UnityEngine;

public class NMessageBoxGuestCash : NGuiBase
{
	//////////////////////////////////////////////////////////////////////////
	public static NMessageBoxGuestCash sm_Instance = null;
	//////////////////////////////////////////////////////////////////////////
	private int mProductIndex;
	//////////////////////////////////////////////////////////////////////////

	public static NMessageBoxGuestCash OpenMessagGuestCash(int productIndex)
	{
		NMessageBoxGuestCash mb = null;
		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/msg/NPanelMessageBoxGuestCash.prefab");
		if(obj != null)
		{
			mb = obj.GetComponent<NMessageBoxGuestCash>();
		}
		if(mb != null)
		{
			mb.mProductIndex = productIndex;
		}

		return mb;
	}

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
		sm_Instance = null;
	}
	
	public void OnClick_Purchase()
	{

		// An index of zero or below skips the purchase and only closes the box.
		if((mProductIndex > 0))
		{
			// If the Android billing client is not connected, a failure message is shown and the
			// box stays open.
			if(!AndroidInAppPurchaseManager.Client.IsConnected)
			{
				NOkMessageBox.OpenMessageBox(
					NUtil.Localize(""),
					NUtil.Localize("Message_CashShop_GoogleStore_Connect_Failed")
					);
				return;
			}
			// Input is blocked before the purchase coroutine starts. The coroutine runs on the
			// session object, so it keeps running after this box is destroyed.
			NPopupNoTouchBox.OpenPopupNoTouchBox(true);
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_ShopRequestPurchaseID((int)mProductIndex));
		}
			CloseMessageBox ();
	}
	
	public void OnClick_AccountLink()
	{
		if(NGameOptionGui.sm_Instance == null)
		{
			// The tab index is stored before the dialog is pushed. Nothing is pushed if the option
			// dialog is already open.
			NGameOptionGui.sm_InitTab = 3;
			NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/etc/NGameOptionDlgPreFab.prefab");
		}

		if(NSceneLobbyRootGui.sm_Instance != null)
		{
			// Each lobby folder toggle that is currently on is switched off.
			if(NSceneLobbyRootGui.sm_Instance.m_TgFolder != null && NSceneLobbyRootGui.sm_Instance.m_TgFolder.value == true)
			{
				NSceneLobbyRootGui.sm_Instance.m_TgFolder.value = false;
			}
			
			if(NSceneLobbyRootGui.sm_Instance.m_TgRtFolder != null && NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value == true)
			{
				NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value = false;
			}
		}
		CloseMessageBox();
	}
}
