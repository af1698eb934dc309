/*
 * Start asks for the first page with the category, grade, filter and order held in the fields, and
 * UpdateItemProductListGuiBySession then draws rows from NItemTradeInven's product map. Each row
 * gets an item instance converted from the listing, the listing price, and a click that opens the
 * buy dialog for that listing. The search picker is opened with the text typed in the search box.
 */
using UnityEngine;

/// <summary>
/// Market page of the trade screen. Asks the server for the first page of listings of the chosen
/// category (or of one searched item), lists them, and opens the buy dialog of a tapped listing
/// and the item search picker.
/// </summary>
public class NItemTradeListGui : NAddScrollViewItem
{
	public NItemTradeCategory m_Category = NItemTradeCategory.Weapons;
	public NItemGrade m_Grade = NItemGrade.ItemGrade_None;
	public NTradeFilterType m_FilterType = NTradeFilterType.Price;
	public NTradeFilterOrderType m_OrderType = NTradeFilterOrderType.ASC;
	public int m_PageSize = 20;

	public UIInput m_SearchInput;
	public UILabel m_Label_ProductCount;
	public GameObject m_SearchSelectDlgPrefab;
	public GameObject m_ProductInfoDlgPrefab;

	protected override void Start()
	{
		base.Start();
		// Without a session or a trade inventory no request is sent at all.
		if (NSession.sm_Session != null && NItemTradeInven.sm_Instance != null)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TradeProductList(m_Category, m_Grade, m_FilterType, m_OrderType, 0, m_PageSize));
	}

	public void UpdateItemProductListGuiBySession()
	{
		UnActiveChild();
		if (NItemTradeInven.sm_Instance == null) return;

		foreach (NetTradeProductInfo product in NItemTradeInven.sm_Instance.m_ItemTradeProductMap)
		{
			// A listing with no item info gets no row.
			if (product == null || product.ItemInfo == null) continue;

			GameObject go = AddItemSelf();
			NUpdateItemInfo info = go != null ? go.GetComponent<NUpdateItemInfo>() : null;
			if (info == null) continue;

			info.Item_Inst = new NItemInstance(NItemInfo.ConverToNItemInfo(product.ItemInfo));
			if (info.m_TxSellPrice != null) info.m_TxSellPrice.text = NUtil.GetMoneyString(product.ProductPrice.ToString());

			UIButton button = go.GetComponent<UIButton>();
			// Set replaces any earlier handler of the row; each lambda holds its own product, so
			// every button opens the listing it shows.
			if (button != null) EventDelegate.Set(button.onClick, delegate { OpenProductInfoDlg(product); });
		}

		ResetPosition();

		// The label shows the inventory's m_ProductCount, not the number of rows drawn here.
		if (m_Label_ProductCount != null) m_Label_ProductCount.text = NItemTradeInven.sm_Instance.m_ProductCount.ToString();
	}

	public void SendPacket_TradeSearchItemList(uint itemIndex)
	{
		if (NSession.sm_Session != null)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TradeProductSearch(itemIndex, m_FilterType, m_OrderType, 0, m_PageSize));
	}

	public void OnClick_OpenSearchSelectDlg()
	{
		// Returns if a picker is already open, so repeated taps do not stack pickers.
		if (m_SearchInput == null || NPanelItemTradeSearchSelectDlg.sm_Instance != null || NManagerBase.sm_BaseInstance == null) return;

		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog(m_SearchSelectDlgPrefab);
		NPanelItemTradeSearchSelectDlg dlg = obj != null ? obj.GetComponent<NPanelItemTradeSearchSelectDlg>() : null;
		if (dlg != null)
		{
			// The typed text is set before UpdateGui so the picker is built from it.
			dlg.m_TradeSearchItemName = m_SearchInput.value;
			dlg.UpdateGui();
		}
	}

	void OpenProductInfoDlg(NetTradeProductInfo product)
	{
		// An open buy dialog blocks another one.
		if (NPanelItemTradeProductInfoDlg.sm_Instance != null || NManagerBase.sm_BaseInstance == null) return;

		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog(m_ProductInfoDlgPrefab);
		NPanelItemTradeProductInfoDlg dlg = obj != null ? obj.GetComponent<NPanelItemTradeProductInfoDlg>() : null;
		if (dlg != null) dlg.UpdatePanelTradeProductInfoDlg(product);
	}
}
