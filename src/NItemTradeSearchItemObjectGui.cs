using UnityEngine;

/// <summary>
/// One row of the trade search picker: an item definition's icon and name. Tapping it searches the
/// market for that item.
/// </summary>
public class NItemTradeSearchItemObjectGui : MonoBehaviour
{
	public UISprite m_SpItemIcon;
	public UILabel m_TxItemName;

	protected NItemData m_ItemData;

	public void SetItemData(NItemData itemData)
	{
		m_ItemData = itemData;
		if (m_ItemData == null) return;

		if (m_SpItemIcon != null)
		{
			m_SpItemIcon.atlas = m_ItemData.GetItemAtlas();
			m_SpItemIcon.spriteName = m_ItemData.GetItemSpriteName();
		}
		if (m_TxItemName != null) m_TxItemName.text = m_ItemData.GetItemNameNS();
	}

	public void OnClick_SelectItem()
	{
		if (m_ItemData != null && NSceneItemTradeRootGui.sm_Instance != null)
			NSceneItemTradeRootGui.sm_Instance.SendPacket_TradeSearchItemList((uint)m_ItemData.m_ItemIndex);
	}
}
