/*
 * Shows one market listing for purchase and sends the buy request. UpdatePanelTradeProductInfoDlg
 * stores the listing and builds a local item instance from its network item fields for the slot
 * widget. OnClick_BuyTradeProduct then uses the stored listing's product sequence. sm_Instance
 * points at the live dialog from Awake until OnDestroy.
 */
using UnityEngine;

using System;

public class NPanelItemTradeProductInfoDlg : NGuiBase 
{
	public static NPanelItemTradeProductInfoDlg sm_Instance = null;

	private NetTradeProductInfo m_TradeProductInfo = null;
	
	public NUpdateItemInfo	mNUpdateItemInfo = null;
	public UILabel			m_Label_ItemPrice = null;
	
	void Awake()
	{
		sm_Instance = this;
	}	
	
	// Use this for initialization
	protected override void Start() 
	{
		base.Start();
	}
	
	protected override void  OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}

	public void UpdatePanelTradeProductInfoDlg(NetTradeProductInfo tradeProductInfo)
	{
		m_TradeProductInfo = tradeProductInfo;
		
		if (m_TradeProductInfo != null)
		{
			NItemInfo itemInfo = new NItemInfo();
			itemInfo.item_seq = System.Convert.ToUInt64(m_TradeProductInfo.ItemInfo.item_seq);
			itemInfo.item_index = m_TradeProductInfo.ItemInfo.item_index;
			itemInfo.item_enhance_point = m_TradeProductInfo.ItemInfo.item_enhance_point;
			// The count is narrowed to ushort to fit NItemInfo.
			itemInfo.item_count = (ushort)m_TradeProductInfo.ItemInfo.item_count;
			
			NItemInstance itemInst = new NItemInstance(itemInfo);
			
			if (mNUpdateItemInfo != null)
			{
				mNUpdateItemInfo.Item_Inst = itemInst;
			}
			
			if (m_Label_ItemPrice != null)
			{
				m_Label_ItemPrice.text = NUtil.GetMoneyString(tradeProductInfo.ProductPrice.ToString());
			}
		}
	}

	public void OnClick_BuyTradeProduct()
	{
		if (m_TradeProductInfo != null)
		{
			// The buy runs as a session coroutine, so closing the dialog right after does not
			// cancel it.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TradeProductBuy(m_TradeProductInfo.ProductSeq)); 
			OnClick_Close();
		}
		else
		{
			// Without a stored listing, the message box calls back OnNotify_Close on this dialog.
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
			                             NUtil.Localize("Message_ItemTrade_0007"),
			                             this,
			                             "OnNotify_Close");
		}
	}
}
