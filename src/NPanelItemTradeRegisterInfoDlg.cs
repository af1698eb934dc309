/*
 * Confirm step for listing an item. UpdatePanelTradeRegisterInfoDlg receives the item, price and
 * duration chosen on the my-trade panel, stores them and fills the labels. OnClick_TradeRegister
 * then sends them to the server. sm_Instance is set in Awake and cleared in OnDestroy so callers
 * can reach the open dialog.
 */
using UnityEngine;


public class NPanelItemTradeRegisterInfoDlg : NGuiBase 
{
	public static NPanelItemTradeRegisterInfoDlg sm_Instance = null;
	
	public NUpdateItemInfo m_SelectTradeItemInfo = null;
	
	private int m_TradePrice = 0;
	private NTradeDayType m_TradeDayType;
	
	public UILabel m_Label_TradePrice = null;
	public UILabel m_Label_TradeTex = null;
	public UILabel m_Label_TradeDuration = null;
	
	void Awake()
	{
		sm_Instance = this;
	}	
	
	// Use this for initialization
	protected override void Start() 
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}

	public void UpdatePanelTradeRegisterInfoDlg(NUpdateItemInfo selectTradeItemInfo, int tradePrice, NTradeDayType tradeDayType)
	{
		if (m_SelectTradeItemInfo != null &&
		    selectTradeItemInfo != null)
		{
			// Only the item instance is copied into this dialog's own slot widget; the caller's
			// widget is left as is.
			m_SelectTradeItemInfo.Item_Inst = selectTradeItemInfo.Item_Inst;
		}
		
		m_TradePrice = tradePrice;
		m_TradeDayType = tradeDayType;
		
		if (m_Label_TradePrice != null)
		{
			m_Label_TradePrice.text = NUtil.GetMoneyString(m_TradePrice.ToString());
		}
		
		// Uses the same cost formula as the my-trade panel, grade × 250 truncated; e.g. grade 2
		// shows "500Gold" after money formatting.
		int tradeCost = (int)(m_SelectTradeItemInfo.Item_Inst.GetItemGrade() * 100 * 2.5);
		if (m_Label_TradeTex != null)
		{
			m_Label_TradeTex.text = NUtil.GetMoneyString(tradeCost.ToString()) + "Gold";
		}
		
		switch (m_TradeDayType)
		{
			case NTradeDayType.Day_1:
				if (m_Label_TradeDuration != null)
				{
					m_Label_TradeDuration.text = NUtil.Localize("Label_ItemTrade_1Day");
				}
			break;
			
			case NTradeDayType.Day_3:
				if (m_Label_TradeDuration != null)
				{
					m_Label_TradeDuration.text = NUtil.Localize("Label_ItemTrade_3Days");
				}
			break;
			
			case NTradeDayType.Day_7:
				if (m_Label_TradeDuration != null)
				{
					m_Label_TradeDuration.text = NUtil.Localize("Label_ItemTrade_7Days");
				}
			break;
			
			default: break;
		}
	}
	
	public void OnClick_TradeRegister()
	{
		if (m_SelectTradeItemInfo != null &&
		    m_TradePrice > 0 && m_TradePrice <= 100000000)
		{
			// The item is identified by its guid; the request runs on the session, and the dialog
			// closes at once.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TradeProductRegister(m_SelectTradeItemInfo.Item_Inst.m_ItemGuid, 
			                                                                                    m_TradePrice,
			                                                                                    m_TradeDayType)); 
			OnClick_Close();
		}
		else
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
			                             NUtil.Localize("Message_ItemTrade_0007"),
			                             this,
			                             "OnNotify_Close");
		}
	}
}
