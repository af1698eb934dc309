using UnityEngine;

/// <summary>
/// Shows the item a craft produced: its icon and its name.
/// </summary>
public class NItemCombineResultDlg : NGuiBase
{
	public NUpdateItemInfo m_ItemInfo = null;
	public UILabel m_lbItemName = null;

	public void Result(NItemInstance itemInst)
	{
		if (m_ItemInfo != null)
			m_ItemInfo.Item_Inst = itemInst;

		if (m_lbItemName != null)
			m_lbItemName.text = (itemInst != null && itemInst.ItemData != null) ? itemInst.ItemData.GetItemNameNS() : string.Empty;
	}
}
