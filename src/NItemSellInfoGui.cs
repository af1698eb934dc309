/*
 * Manages the selection of inventory items to sell. Chosen items are stored as GUIDs, each only
 * once, and every change calls UpdateCount to refresh the count label and the capped gold total.
 * AddSellItemInfo refuses an item when current gold plus the selected total reaches the gold
 * limit. It keeps that item and opens a wealth dialog that calls OnAddSelItemInfo by name. Selling
 * goes through OnClick_StartItemSell, which shows a grade warning or price confirmation that calls
 * StartItemSell. The coroutine then hands at most ItemSellCount GUIDs to the session. Closing
 * unchecks the matching inventory entries.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Mathf = UnityEngine.Mathf;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using Color = UnityEngine.Color;

public class NItemSellInfoGui : NGuiBase
{
	static public NItemSellInfoGui sm_Instance = null;

	/// <summary>
	/// These GUIDs are the single source for the count label, the price totals and the sell
	/// request.
	/// </summary>
	List<ulong> m_SelectedItemList;
	/// <summary>
	/// This reusable buffer holds the first batch when the selection exceeds the per-request limit.
	/// </summary>
	List<ulong> m_splititemList;

	public UILabel m_sell_count;
	public NNumberToNumber m_sell_gold;

	/// <summary>
	/// This remembers the item refused by the gold check, so the dialog callback can add and check
	/// it afterwards.
	/// </summary>
	private NUpdateItemInfo m_AddSelItemInfo;

	void Awake()
	{
		sm_Instance = this;

		m_SelectedItemList = new List<ulong>();
		m_splititemList= new List<ulong>();
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		UpdateCount();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	void UpdateCount()
	{
		if (m_sell_count != null)
			m_sell_count.text = string.Format("{0}", m_SelectedItemList.Count);

		if (m_sell_gold != null)
			m_sell_gold.Target = GetTotalSellPrice();
	}

	public bool AddSellItemInfo(NUpdateItemInfo itemInfo, bool bItemGradeSelect = false)
	{
		if (itemInfo == null || itemInfo.Item_Inst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemSell_0003"), null, string.Empty);
			return false;
		}

		int gold = (int)NUserInstance.sm_Instance.Gold;

		// The check uses the total of items already selected, not including the new item. For
		// example, with gold 900, a selected total of 100 and a limit of 1000, 1000 >= 1000, so
		// the item is refused.
		if (gold + TotalSellPrice() >= NConstantsCS.WealthDefine.GOLD_CNT_MAX)
		{
			m_AddSelItemInfo = itemInfo;
			NSkipWealthDlg.OpenMessageBox(WealthType.Gold, this, "OnAddSelItemInfo");
			return false;
		}

		ulong itemGuid = Convert.ToUInt64(itemInfo.Item_Inst.m_ItemGuid);

		// The Contains check prevents duplicates, and re-adding an already selected item still
		// returns true.
		if (!m_SelectedItemList.Contains(itemGuid))
		{
			m_SelectedItemList.Add(itemGuid);
		}
		UpdateCount();

		return true;
	}

	//재화 구입시 자동으로 추가되도록 수정
	public void OnAddSelItemInfo()
	{
		// With no stored item the callback has nothing to add.
		if (m_AddSelItemInfo == null)
		{
			return;
		}

		ulong itemGuid = Convert.ToUInt64(m_AddSelItemInfo.Item_Inst.m_ItemGuid);

		if (!m_SelectedItemList.Contains(itemGuid))
		{
			m_SelectedItemList.Add(itemGuid);
		}
		UpdateCount();

		//체크지어주기
		m_AddSelItemInfo.Selected = true;
		// This checks the inventory entry so its visual state matches the list.
		m_AddSelItemInfo.SetSelected(true);
	}

	public void RemoveSellItemInfo(NUpdateItemInfo itemInfo)
	{
		if (NPanelItemInvenGui.sm_Instance != null)
		{
			NUpdateItemInfo updateInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo(itemInfo.Item_Inst.m_ItemGuid);
			// An entry that is the same object passed in is left as is; only a different matching
			// entry is unchecked.
			if (updateInfo != null)
			{
				//아이템 툴팁이 연동된건 해제 해주지 않는다. 
				if (updateInfo != itemInfo)
					updateInfo.SetSelected(false);
			}
		}

		// Only the first match is removed, which is the single entry because adds never duplicate.
		for (int i = 0; i < m_SelectedItemList.Count; i++)
		{
			if (m_SelectedItemList[i] == Convert.ToUInt64(itemInfo.Item_Inst.m_ItemGuid))
			{
				m_SelectedItemList.RemoveAt(i);
				break;
			}
		}

		UpdateCount();
	}

	/// <summary>
	/// The numeric GUID is turned into a string to find the inventory entry, which is unchecked
	/// unconditionally.
	/// </summary>
	public void RemoveSellItemInfo(ulong itemSeq)
	{
		if (NPanelItemInvenGui.sm_Instance != null)
		{
			NUpdateItemInfo updateInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo(itemSeq.ToString());
			if (updateInfo != null)
			{
				updateInfo.SetSelected(false);
			}
		}

		if (m_SelectedItemList != null)
		{
			m_SelectedItemList.Remove(itemSeq);
		}

		UpdateCount();
	}

	public bool IsSelectedItem(ulong itemSeq)
	{
		if ( m_SelectedItemList.Contains(itemSeq) )
		{
			return true;
		}

		return false;
	}

	public void OnClick_StartItemSell()
	{
		if (m_SelectedItemList.Count == 0)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Item_NoneItemErr_Name"), NUtil.Localize("Message_Item_NoneItemErr"), null, string.Empty);
			return;
		}

		// Selecting even one item at or above the warning grade switches to the warning prompt,
		// which shows no price.
		bool bItemWarning = false;
		for (int i = 0; i < m_SelectedItemList.Count; i++)
		{
			NItemInstance item_inst = NItemInven.sm_Instance.FindItemInst(m_SelectedItemList[i]);
			
			if (item_inst != null && item_inst.ItemData != null && item_inst.ItemData.m_ItemGrade >= NConstants.ITEM_WARNING_GRADE)
			{
				bItemWarning = true; // 경고를 포함한다.
			}
		}

		if (bItemWarning)
		{
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Are_you_sell_over_grade"), this, "StartItemSell");
		}
		else
		{	
			string sMessage = NUtil.Localize("Message_Item_Are_you_sell");
			NYSPriceDlg.OpenNYSPriceDlg(NUtil.Localize("Label_Common_Notify"), sMessage, NUtil.Localize("Label_Common_Sell"),
																		WealthType.Gold, GetTotalSellPrice(), this, "StartItemSell");
		}
	}

	public void OnClick_SelectGrade()
	{
		if (NItemManager.sm_Instance != null)
		{
			NItemManager.sm_Instance.PushDialog("bundle/gui/item/ItemGradeDlgPreFab.prefab");
		}
	}

	public void StartItemSell()
	{
		StartCoroutine(StartItemSellCo());
	}

	public IEnumerator StartItemSellCo()
	{
		NPopupMessageBox.OpenPopupMessageBox(NUtil.Localize("SystemMSG_WaitForServer"), true, false);

		// The server-wait popup stays up for one second before the request is sent.
		yield return new WaitForSeconds(1);

		m_splititemList.Clear();

		// For example, with a limit of 50 and 120 selected, the first 50 GUIDs are copied into the
		// buffer and sent; at 50 or fewer the whole list is sent.
		if (m_SelectedItemList.Count > NConstantsCS.Restriction.ItemSellCount)
		{
			for (int i = 0; i < m_SelectedItemList.Count; i++)
			{
				m_splititemList.Add(m_SelectedItemList[i]);

				if (m_splititemList.Count >= NConstantsCS.Restriction.ItemSellCount)
					break;
			}

			// The coroutine runs on the session, so it keeps going if this panel is destroyed.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemListSell(m_splititemList));
		}
		else
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemListSell(m_SelectedItemList));
		}
	}

	public override void OnClick_Close()
	{
		//판매 선택 리스트 initalize
		foreach (ulong itemGuid in m_SelectedItemList)
		{
			// Only the inventory checkmarks are reset here; the selection list itself is not
			// cleared.
			if ( NPanelItemInvenGui.sm_Instance != null)
			{
				NUpdateItemInfo updateInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo(itemGuid.ToString());
				if (updateInfo != null)
				{
					if (updateInfo.Selected)
						updateInfo.SetSelected(false);
				}
			}
		}

		base.OnClick_Close();
	}

	int GetTotalSellPrice()
	{
		int total = TotalSellPrice();

		int caltotal = (int)NUserInstance.sm_Instance.Gold;
		NItemData GoldData = NDataManager.sm_Instance.FindItemDataByType(NItemType.Gold);
		if (GoldData != null && caltotal + total > GoldData.m_ItemCountMax)
		{
			// This trims the total so that gold plus total equals the item maximum. For example,
			// gold 950, total 100 and a maximum of 1000 give 100 - 50 = 50.
			total = total - ((caltotal + total) - GoldData.m_ItemCountMax);
		}

		return total;
	}

	int TotalSellPrice()
	{
		int sum = 0;
		// Items missing from the inventory, or that have no item data, add nothing to the sum.
		foreach (ulong itemGuid in m_SelectedItemList)
		{
			if (NItemInven.sm_Instance != null)
			{
				NItemInstance itemInst = NItemInven.sm_Instance.FindItemInst(itemGuid);
				if (itemInst != null && itemInst.ItemData != null)
				{
					sum += itemInst.GetSellPrice();
				}
			}
		}
		return sum;
	}

	public bool IsEmptySelect()
	{
		return m_SelectedItemList.Count == 0;
	}
}
