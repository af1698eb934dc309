using UnityEngine;
using System;

/// <summary>
/// One of the player's own market listings: the item, its price, the time left, and the sold or
/// expired mark. Tapping it collects the gold of a sold item, takes back an expired one, or
/// cancels a listing still on sale.
/// </summary>
public class NMyItemTradeObjectGui : MonoBehaviour
{
	public NUpdateItemInfo m_ItemInfo;
	public UILabel m_Label_ItemPrice;
	public UILabel m_Label_LeftTime;
	public GameObject m_SoldObj;
	public GameObject m_ExpireObj;

	protected NetTradeProductInfo m_TradeProductInfo;

	bool IsSold { get { return m_TradeProductInfo.SalesCompleted != 0; } }
	bool IsExpired { get { return !IsSold && m_TradeProductInfo.ExpireDate <= NSession.sm_Session.GetServerTimeNow(); } }

	public void SetTradeProductInfo(NetTradeProductInfo tradeProductInfo)
	{
		m_TradeProductInfo = tradeProductInfo;
		if (m_TradeProductInfo == null) return;

		if (m_ItemInfo != null && m_TradeProductInfo.ItemInfo != null)
			m_ItemInfo.Item_Inst = new NItemInstance(NItemInfo.ConverToNItemInfo(m_TradeProductInfo.ItemInfo));

		if (m_Label_ItemPrice != null) m_Label_ItemPrice.text = NUtil.GetMoneyString(m_TradeProductInfo.ProductPrice.ToString());

		bool sold = IsSold;
		bool expired = IsExpired;
		if (m_SoldObj != null) m_SoldObj.SetActive(sold);
		if (m_ExpireObj != null) m_ExpireObj.SetActive(expired);
		if (m_Label_LeftTime != null)
			m_Label_LeftTime.text = sold || expired ? string.Empty : NUtil.GetTimeString(m_TradeProductInfo.ExpireDate - NSession.sm_Session.GetServerTimeNow());
	}

	public void OnClick_TradeProduct()
	{
		if (m_TradeProductInfo == null || NSession.sm_Session == null) return;

		string seq = m_TradeProductInfo.ProductSeq;
		if (IsSold)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TradeProductProfit(seq));
		else if (IsExpired)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TradeProductGetExpireProduct(seq));
		else
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TradeProductCancle(seq));
	}
}
