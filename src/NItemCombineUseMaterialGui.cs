using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the owned stacks of one craft material so the player picks which ones the recipe uses.
/// Picks go to NItemInven's combine-material selection; the material row is redrawn after each.
/// </summary>
public class NItemCombineUseMaterialGui : NGuiBase
{
	public static NItemCombineUseMaterialGui sm_Instance = null;

	public NUpdateItemInfo m_objItem = null;
	public UIGrid m_Grid = null;
	public UILabel m_lbName = null;
	public UILabel m_lbNoneMaterial = null;

	protected NItemCombineObject m_CombineObject = null;
	protected NUpdateItemInfo m_SelectItemInfo = null;
	protected List<NUpdateItemInfo> m_ItemInfoList = new List<NUpdateItemInfo>();

	public void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		if (m_objItem != null)
			m_objItem.gameObject.SetActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_ItemInfoList.Clear();
		sm_Instance = null;
	}

	/// <summary>
	/// One entry per owned stack of the material, marked when it is already picked.
	/// </summary>
	public void UpdateGui(NItemCombineObject combineObject, NItemData itemData)
	{
		m_CombineObject = combineObject;
		if (itemData == null || m_Grid == null || m_objItem == null || NItemInven.sm_Instance == null)
			return;

		if (m_lbName != null)
			m_lbName.text = itemData.GetItemNameNS();

		List<NItemInstance> itemList = NItemInven.sm_Instance.FindItemInstListByIndex(itemData.m_ItemIndex);
		if (itemList != null)
		{
			foreach (NItemInstance item in itemList)
			{
				GameObject goInst = NGuiBase.AddChild(m_Grid.gameObject, m_objItem.gameObject, false);
				if (goInst == null)
					continue;

				goInst.SetActive(true);
				NUpdateItemInfo itemInfo = goInst.GetComponent<NUpdateItemInfo>();
				if (itemInfo != null)
				{
					itemInfo.Item_Inst = item;
					itemInfo.SetSelected(NItemInven.sm_Instance.IsSelectMaterial(item.ItemSeq));
					m_ItemInfoList.Add(itemInfo);
				}
			}
		}

		if (m_lbNoneMaterial != null)
			m_lbNoneMaterial.gameObject.SetActive(m_ItemInfoList.Count == 0);

		m_Grid.Reposition();
	}

	/// <summary>
	/// A click on an entry: a picked stack is dropped; a locked one asks to be unlocked first;
	/// otherwise it is picked if the recipe still needs more of it.
	/// </summary>
	public void CheckMatIteminfo(NUpdateItemInfo info)
	{
		if (info == null || info.Item_Inst == null || NItemInven.sm_Instance == null)
			return;

		ulong seq = info.Item_Inst.ItemSeq;
		if (NItemInven.sm_Instance.IsSelectMaterial(seq))
		{
			NItemInven.sm_Instance.UnSelectMaterial(seq);
			info.SetSelected(false);
		}
		else if (info.Item_Inst.IsLock)
		{
			m_SelectItemInfo = info;
			NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Item_Combine_ItemUnlock"), new NEventDelegate(this, "Event_ItemUnLock"), null);
			return;
		}
		else if (NItemInven.sm_Instance.SelectMaterial(seq))
		{
			info.SetSelected(true);
		}

		UpdateCombineObjectGui();
	}

	public void Event_ItemUnLock()
	{
		if (m_SelectItemInfo != null && m_SelectItemInfo.Item_Inst != null)
			StartCoroutine(NSession.sm_Session.Process_ItemLockOrUnLock(m_SelectItemInfo.Item_Inst.m_ItemGuid, 0));
	}

	/// <summary>
	/// Redraws the entries and the owned/picked count of the material row.
	/// </summary>
	public void UpdateCombineObjectGui()
	{
		foreach (NUpdateItemInfo info in m_ItemInfoList)
		{
			if (info != null)
				info.ReflashItem();
		}

		if (m_CombineObject != null)
			m_CombineObject.UpdateGui();
	}

	/// <summary>
	/// Swaps in the refreshed instance (e.g. after a lock change) for the entry with its sequence.
	/// </summary>
	public void UpdateItemInfo(NItemInstance inItem)
	{
		if (inItem == null)
			return;

		foreach (NUpdateItemInfo info in m_ItemInfoList)
		{
			if (info != null && info.Item_Inst != null && info.Item_Inst.ItemSeq == inItem.ItemSeq)
			{
				info.Item_Inst = inItem;
				info.SetSelected(NItemInven.sm_Instance != null && NItemInven.sm_Instance.IsSelectMaterial(inItem.ItemSeq));
				break;
			}
		}
	}
}
