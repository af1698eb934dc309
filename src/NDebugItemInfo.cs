using UnityEngine;

/// <summary>
/// One row of the debug item list: the item's index, name and icon. Setting Data redraws the row.
/// </summary>
public class NDebugItemInfo : MonoBehaviour
{
	public UILabel m_TxIndex;
	public UILabel m_TxName;
	public UISprite m_SpIcon;

	protected NItemData m_Data;
	public NItemData Data
	{
		get { return m_Data; }
		set
		{
			m_Data = value;
			if (m_Data == null) return;

			if (m_TxIndex != null) m_TxIndex.text = m_Data.m_ItemIndex.ToString();
			if (m_TxName != null) m_TxName.text = m_Data.GetItemNameNS();
			if (m_SpIcon != null)
			{
				m_SpIcon.atlas = m_Data.GetItemAtlas();
				m_SpIcon.spriteName = m_Data.GetItemSpriteName();
			}
		}
	}
}
