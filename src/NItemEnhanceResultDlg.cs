/*
 * Fills the enhancement result dialog. It shows the level before and after and the gain, then
 * lists one option row per buff. The buffs come first from the item data, then from the instance's
 * own buff indices. Each row shows the buff text at the old level and at the new level. Rows are
 * taken from inactive children pooled under m_UnActiveContainer and moved under m_Table, which is
 * repositioned at the end. Destroying the dialog clears the scene presentation flag.
 */
using UnityEngine;

public class NItemEnhanceResultDlg : NGuiBase
{
	public NUpdateItemInfo m_ItemInfo;

	public UILabel m_BaseEnhance;
	public UILabel m_ToEnhance;
	public UILabel m_PlusEnhance;

	// main
	public Transform	m_UnActiveContainer;
	public UIScrollView m_Scroll;
	public UITable		m_Table;
	public GameObject	m_Prefab;

	/// <summary>
	/// Counter used to name option rows. It is never reset, so names keep rising across calls.
	/// </summary>
	protected int		m_optionnum;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(NManagerBase.sm_BaseInstance != null)
			NManagerBase.sm_BaseInstance.IsScenePresentation = false;
	}

	public void InitItemEnhanceResult(NItemInstance itemInst, int baseEnhance, int toEnhance)
	{
		if(m_ItemInfo != null)
			m_ItemInfo.Item_Inst = itemInst;

		if(m_BaseEnhance != null)  
		m_BaseEnhance.text = baseEnhance.ToString();
		
		if(m_ToEnhance != null)
			m_ToEnhance.text = toEnhance.ToString();

		if (m_PlusEnhance != null)
		{
			int nPlusEnhance = toEnhance - baseEnhance;
			// The gain label is hidden when the gain is zero or less. For example, 3 to 5 shows
			// "(+2)".
			m_PlusEnhance.gameObject.SetActive(nPlusEnhance > 0);
			m_PlusEnhance.text = string.Format("(+{0})", nPlusEnhance);
		}


		if (m_Table == null || m_UnActiveContainer == null || m_Prefab == null )
			return;

		// Returns previously shown rows to the pool before the list is rebuilt.
		UnActiveChildAll(m_UnActiveContainer, m_Table.transform);

		NItemData itemData = null;
		if (itemInst != null)
			itemData = itemInst.ItemData;

		if (itemData == null)
			return;

		// One amplify value, read once, is used for every row.
		int amplify = itemInst.GetItemAmplify();
		foreach (NBuffData buff_data in itemData.m_BuffList)
		{
			GameObject prefab = GetUnActiveChild(m_UnActiveContainer, m_Prefab);
			if (prefab == null)
				continue;

			AddOption(buff_data, baseEnhance, toEnhance, amplify);
		}

		// 아이템 갯수 만큼 옵션을 추가한다.
		if (itemInst != null && itemInst.BaseInfo != null && itemInst.BaseInfo.buffs != null)
		{
			// This second pass looks up each buff index of the instance through FindBuffData and
			// skips unknown ones.
			for (int i = 0; i < itemInst.BaseInfo.buffs.Count; ++i)
			{
				NBuffData buff_data = NDataManager.sm_Instance.FindBuffData(itemInst.BaseInfo.buffs[i].buffIdx);
				if (buff_data == null)
					continue;

				AddOption(buff_data, baseEnhance, toEnhance, amplify);
			}
		}

		m_Table.Reposition();

		if (m_Scroll != null)
			m_Scroll.ResetPosition();
	}

	void AddOption(NBuffData buff_data, int baseEnhance, int toEnhance, int amp)
	{
		if (m_Table == null || m_UnActiveContainer == null || m_Prefab == null || buff_data == null)
			return;

		GameObject option = GetUnActiveChild(m_UnActiveContainer, m_Prefab);
		if (option == null)
			return;

		option.SetActive(true);
		option.transform.parent = m_Table.transform;
		// Produces names such as "0Option" and "1Option".
		option.name = string.Format("{0}Option", m_optionnum++);
		NGUITools.MarkParentAsChanged(option);

		// Both texts use the same factor and amplify value, so only the enhance level differs
		// between them.
		string base_option = NDataManager.sm_Instance.GetItemBuffText(buff_data, 1.0f, baseEnhance, amp);
		string to_option = NDataManager.sm_Instance.GetItemBuffText(buff_data, 1.0f, toEnhance, amp);

		for (int i = 0, childCount = option.transform.childCount; i < childCount; ++i)
		{
			Transform child = option.transform.GetChild(i);

			if (child == null)
				continue;

			// Only children named "base" or "to" get text, and those children need a UILabel.
			switch (child.name)
			{
				case "base":
					child.GetComponent<UILabel>().text = base_option;
					break;
				case "to":
					child.GetComponent<UILabel>().text = to_option;
					break;
			}
		}
	}
}
