/*
 * Root of the item trade scene. It switches between the market list tab and the my-trade tab and
 * forwards calls to whichever panel owns them. m_TabPage picks the tab: 0 shows the market list
 * and refreshes it from the session, and 1 shows the my-trade panel and refreshes its listings.
 * Every forwarding method skips a panel reference that is not set, and sm_Instance lets other code
 * reach the live scene root.
 */
using UnityEngine;


public class NSceneItemTradeRootGui : NSceneRootGuiBase 
{
	public static NSceneItemTradeRootGui	sm_Instance = null;
	public enum TabPage { MarketTradePage, MyTradePage }
    
	/// <summary>
	/// Only 0 and 1 change the view; other values leave both panels as they were.
	/// </summary>
	public int				m_TabPage = 0;
    
	public NItemTradeListGui m_ItemTradeList = null;
	public NMyTradeInfoGui m_MyTradeInfo = null;

	protected override void Awake() 
	{
		base.Awake();

        sm_Instance = this;
    }

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
        // Running the tab refresh in Start shows the initial tab once the panels exist.
        UpdateSceneItemTradeRootGui();
    }
    
	protected override void OnDestroy () 
	{
		base.OnDestroy();
		
		sm_Instance = null;
    }
    
    public void OnClick_ChangePreStage()
    {
        if (NItemTradeManager.sm_Instance != null)
        {
            NItemTradeManager.sm_Instance.ChangePreStage();
        }
    }
    
	public void OnChangeToggle_TradePage(int tradePage)
	{
        // Set before the refresh because UpdateSceneItemTradeRootGui reads it through GetTabPage.
        m_TabPage = tradePage;

        UpdateSceneItemTradeRootGui();
	}

	public int GetTabPage()
    {
        return m_TabPage;
    }
    
    public void UpdateSceneItemTradeRootGui()
    {
        switch (GetTabPage())
        {
			case 0:
        
				if (m_ItemTradeList != null)
				{
					m_ItemTradeList.gameObject.SetActive(true);
				}
				
				if (m_MyTradeInfo != null)
				{
					m_MyTradeInfo.gameObject.SetActive(false);
				}
				
				UpdateItemProductListGuiBySession();
			break;
			
			case 1:
				if (m_ItemTradeList != null)
				{
					m_ItemTradeList.gameObject.SetActive(false);
				}
				
				if (m_MyTradeInfo != null)
				{
					m_MyTradeInfo.gameObject.SetActive(true);
				}
				
				UpdateMyTradeInfo();
			break;
			
			default: break;
        }
    }
    
	public void SetSelectMyItemTradeInfo(NUpdateItemInfo updateItemInfo)
    {
    	if (m_MyTradeInfo != null)
    	{
    		m_MyTradeInfo.SetSelectMyItemTradeInfo(updateItemInfo);
    	}
    }
    
    public void ResetSelectMyItemTradeInfo()
    {
    	if (m_MyTradeInfo != null)
    	{
    		m_MyTradeInfo.ResetSelectMyItemTradeInfo();
    	}
    }
    
    public void UpdateMyTradeInfo()
    {
    	if (m_MyTradeInfo != null)
    	{
    		m_MyTradeInfo.UpdateMyTradeInfo();
    	}
    }
    
    public void UpdateMyItemTradeInvenGuiBySession()
    {
    	if (m_MyTradeInfo != null)
    	{
    		m_MyTradeInfo.UpdateMyItemTradeInvenGuiBySession();
    	}
    }
    
	public void UpdateItemProductListGuiBySession()
    {
    	if (m_ItemTradeList != null)
    	{
    		m_ItemTradeList.UpdateItemProductListGuiBySession();
    	}
    }
    
    /// <summary>
    /// After the item index is handed to the market list, the search picker is closed, so picking a
    /// result both starts the search and dismisses the picker.
    /// </summary>
    public void SendPacket_TradeSearchItemList(uint itemIndex)
    {
    	if (m_ItemTradeList != null)
    	{
    		m_ItemTradeList.SendPacket_TradeSearchItemList(itemIndex);
    	}
    	
    	if (NPanelItemTradeSearchSelectDlg.sm_Instance != null)
    	{
    		NPanelItemTradeSearchSelectDlg.sm_Instance.OnNotify_Close();
    	}
    }
}
