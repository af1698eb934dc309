/*
 * Lists the item-book entries of one item type in a scrollable grid, ordered by a sort type picked
 * in a popup and a direction picked on a toggle, and drives a detail panel for one entry.
 * SetPoupList fills the popup from sort types. UpdateGui reads both controls, rebuilds the grid
 * from a cached filtered list and sorts it with ListSorter. UpdateItemSelect copies a row's data
 * into m_SelectUpdateItemInfo and marks the matching row. The click handlers then open acquisition
 * or crafting dialogs for that entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 아이템 도감 리스트 GUI.
/// </summary>
public class NItemBookListGui : NGuiBase
{
	#region Member Variable
	// 논리적 변수.
	public static NItemBookListGui sm_Instance = null;
	
	[HideInInspector]
	public static bool		m_IsLow		= false;
	
	[HideInInspector]
	public	string			m_Title		= string.Empty;
	
	[HideInInspector]
	public	NItemType		m_Type		= NItemType.None;
	
	List<string>			m_ItemInvenSortName	= new List<string>();
	public UIPopupList		m_PopupSort			= null;			// 정렬 선택.
	public UIToggle			m_ToggleHighLow		= null;			// 높음 낮음 선택.

	protected GameSort.SortType[]	m_SortTypes	= null;
	public GameSort.SortType m_SelectSort;
	
	public	UIGrid			m_Grid				= null;
	public	UIScrollView	m_ScrollView		= null;
	public	GameObject		m_ItemPrefab		= null;

	List<NItemData>			m_List				= new List<NItemData>();
	/// <summary>
	/// Item type m_List was last built for; UpdateGui rebuilds the list only when m_Type differs,
	/// so a first call with m_Type still None builds nothing.
	/// </summary>
	private NItemType		m_LastType			= NItemType.None;
	
	public NUpdateItemInfo	m_SelectUpdateItemInfo	= null;
	public GameObject		m_NoneData				= null;
	#endregion
	
	#region Intrinsic Function
	// Unity 콜백 함수.
	protected override void Start()
	{
		sm_Instance = this;
		
		base.Start();
		
		if (m_SelectUpdateItemInfo != null)
			m_SelectUpdateItemInfo.Item_Data = null;
	}
	#endregion

	#region Intrinsic Function
	// 생성~파괴 까지.
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	#endregion
	
	public void SetPoupList(GameSort.SortType[] array)
	{
		// A null array or missing popup returns before anything changes, keeping the earlier sort
		// types.
		if (m_PopupSort == null || array == null)
			return;
		m_SortTypes = array;
		m_PopupSort.Clear();
		if (array.Length > 0)
		{
			int nStr = -1;
			for (int i = 0; i < array.Length; ++i)
			{
				string sTemp = GameSort.SortTool.GetSortString(array[i]);
				// Sort types without a display string are left out, so the popup can hold fewer
				// entries than the array.
				if (string.IsNullOrEmpty(sTemp) == true)
					continue;
				if (nStr < 0)
					nStr = i;
				m_ItemInvenSortName.Add(sTemp);
				m_PopupSort.AddItem( sTemp );
			}
			
			// The initial value is read from m_ItemInvenSortName at the array position of the
			// first sort type that had a display string, if the list reaches that far; otherwise
			// nothing is set.
			string sValue = string.Empty;
			if (nStr >= 0 && m_ItemInvenSortName.Count > nStr)
				sValue = m_ItemInvenSortName[nStr];
			if (string.IsNullOrEmpty(sValue) == false)
				m_PopupSort.Set( sValue, true );
		}
	}
	
	// Gui 업데이트.
	public void UpdateGui()
	{
		if (m_Grid == null || m_ItemPrefab == null)
			return;
		
		if (m_ToggleHighLow != null)
			m_IsLow = m_ToggleHighLow.value;
		
		if (m_PopupSort != null && string.IsNullOrEmpty(m_PopupSort.value) == false)
		{
			// Finds the sort type in m_SortTypes whose display string matches the popup value.
			int nIndex = -1;
			for (int i = 0; m_SortTypes != null && i < m_SortTypes.Length && nIndex < 0; ++i)
			{
				if (GameSort.SortTool.GetSortString(m_SortTypes[i]) == m_PopupSort.value)
					nIndex = i;
			}
			// If no sort type's string matches the popup value, m_SelectSort keeps its previous
			// value.
			if (nIndex >= 0 && m_SortTypes != null && nIndex < m_SortTypes.Length)
			{
				GameSort.SortType selected = m_SortTypes[nIndex];
				if (m_SelectSort != selected)
				{
					m_SelectSort = selected;
				}
			}
		}
		
		// Destroy only takes effect at the end of the frame, so DetachChildren also unparents the
		// old rows at once; without it Reposition below would still lay them out alongside the new
		// ones.
		for (int i = 0; i < m_Grid.transform.childCount; ++i)
			Destroy(m_Grid.transform.GetChild(i).gameObject);
		m_Grid.transform.DetachChildren();
		
		// The filtered list is cached per type, so changes to DATA_ITEM_MAP while m_Type stays the
		// same are not picked up.
		if (m_LastType != m_Type)
		{
			m_List.Clear();
			Dictionary<int, NItemData> Map = NDataManager.sm_Instance.DATA_ITEM_MAP;
			List<int> lTemp = new List<int>();
			foreach (KeyValuePair<int, NItemData> kvp in Map)
			{
				NItemData Data = kvp.Value;
				if (Data == null)
					continue;
				if (Data.m_bShow == false)
					continue;
				if (Data.BookItemType != m_Type)
					continue;
				// Only the first item met for each m_MaterialKey is listed, in the map's
				// enumeration order; two visible items sharing material key 7 yield one row.
				if (lTemp.Contains(Data.m_MaterialKey) == false)
				{
					lTemp.Add(Data.m_MaterialKey);
					m_List.Add(Data);
				}
			}
			lTemp.Clear();
			m_LastType = m_Type;
		}
		if ( m_List.Count > 0 )
		{
			// Sorting runs on every call because the sort type and direction can change while the
			// type stays the same.
			m_List.Sort(ListSorter);
			
			
			// 인벤 갱신.
			for (int i = 0; i < m_List.Count; ++i)
			{
				NItemData itemData = m_List[i];
				if (itemData == null)
					continue;
				
				GameObject listObj = NGuiBase.AddChild(m_Grid.gameObject, m_ItemPrefab, false);
				if (listObj == null)
					continue;
				
				listObj.gameObject.SetActive(true);
				NUpdateItemInfo itemInfo = listObj.GetComponent<NUpdateItemInfo>();
				if (itemInfo != null)
				{
					itemInfo.Item_Data = itemData;
				}
			}
		
			m_Grid.Reposition();
			if (m_ScrollView != null)
				m_ScrollView.ResetPosition();
		}
	}
	
	// 아이템 리스트.
	private	int		ListSorter(NItemData a, NItemData b)
	{
		// Returns 0 when either item is null. Grade mode, also used for NONE, puts higher
		// m_ItemGrade first unless m_IsLow, and a grade tie falls through to the item type, job
		// type and item index comparisons at the end.
		if (a != null && b != null)
		{
			if (m_SelectSort == GameSort.SortType.NONE || m_SelectSort == GameSort.SortType.Grade)
			{
				if (a.m_ItemGrade > b.m_ItemGrade)
					return m_IsLow == true ? 1 : -1;
				else if (a.m_ItemGrade < b.m_ItemGrade)
					return m_IsLow == true ? -1 : 1;
			}
			else
			{
				// Other sort types sum, per item, the buffs matching the one mapped buff type,
				// using m_BuffPersent for critical chance; a sort type with no case leaves lTemp
				// empty, so both sums are 0 and item index decides.
				List<NBuffType> lTemp = new List<NBuffType>();
				switch(m_SelectSort)
				{
				case GameSort.SortType.Attack:		lTemp.Add(NBuffType.AD);				break;
				case GameSort.SortType.Magic:		lTemp.Add(NBuffType.AP);				break;
				case GameSort.SortType.Defence:		lTemp.Add(NBuffType.Armor);				break;
				case GameSort.SortType.Regist:		lTemp.Add(NBuffType.Resist);			break;
				case GameSort.SortType.Life:		lTemp.Add(NBuffType.Life);				break;
				case GameSort.SortType.Mana:		lTemp.Add(NBuffType.Mana);				break;
				case GameSort.SortType.Critical:	lTemp.Add(NBuffType.CriticalChance);	break;
				}
				
				float aAbitility = 0, bAbitility = 0;
				if (a.m_BuffList != null)
				{
					for (int i = 0; i < a.m_BuffList.Count; ++i)
					{
						NBuffData buff = a.m_BuffList[i];
						if (buff == null)
							continue;
						for (int j = 0; j < lTemp.Count; ++j)
						{
							if (buff.GetBuffType() == lTemp[j])
							{
								if (buff.GetBuffType() == NBuffType.CriticalChance)
									aAbitility += buff.m_BuffPersent;
								else
									aAbitility += buff.m_BuffValue;
								break;
							}
						}
					}
				}
				if (b.m_BuffList != null)
				{
					for (int i = 0; i < b.m_BuffList.Count; ++i)
					{
						NBuffData buff = b.m_BuffList[i];
						if (buff == null)
							continue;
						for (int j = 0; j < lTemp.Count; ++j)
						{
							if (buff.GetBuffType() == lTemp[j])
							{
								if (buff.GetBuffType() == NBuffType.CriticalChance)
									bAbitility += buff.m_BuffPersent;
								else
									bAbitility += buff.m_BuffValue;
								break;
							}
						}
					}
				}
				
				// The higher sum comes first unless m_IsLow, and ties put the lower index first by
				// default; under Attack, a with AD buffs 10 and 5 (15) precedes b with AD 12.
				if (aAbitility > bAbitility)
					return m_IsLow == true ? 1 : -1;
				else if (aAbitility < bAbitility)
					return m_IsLow == true ? -1 : 1;
				else if (a.m_ItemIndex > b.m_ItemIndex)
					return m_IsLow == true ? -1 : 1;
				else if (a.m_ItemIndex < b.m_ItemIndex)
					return m_IsLow == true ? 1 : -1;
				else
					return 0;
			}
			
			// Grade-mode tie-break: higher item type, then higher job type, then lower item index
			// first, all reversed when m_IsLow.
			if (a.m_ItemType > b.m_ItemType)
				return m_IsLow == true ? 1 : -1;
			else if (a.m_ItemType < b.m_ItemType)
				return m_IsLow == true ? -1 : 1;
			else if (a.m_JobType > b.m_JobType)
				return m_IsLow == true ? 1 : -1;
			else if (a.m_JobType < b.m_JobType)
				return m_IsLow == true ? -1 : 1;
			else if (a.m_ItemIndex > b.m_ItemIndex)
				return m_IsLow == true ? -1 : 1;
			else if (a.m_ItemIndex < b.m_ItemIndex)
				return m_IsLow == true ? 1 : -1;
		}
		return 0;
	}
	
	// UpdateItemSelect
	public void UpdateItemSelect(NUpdateItemInfo selectItemInfo)
	{
		if (selectItemInfo == null)
		{
			return;
		}
		
		if (m_SelectUpdateItemInfo != null)
		{
			// The detail panel takes the row's data even when it is null, and m_NoneData is shown
			// exactly when there is none.
			m_SelectUpdateItemInfo.Item_Data = selectItemInfo.Item_Data;
			if (selectItemInfo.Item_Data != null)
			{
				if (m_NoneData != null)
					m_NoneData.SetActive(false);
			}
			else
			{
				if (m_NoneData != null)
					m_NoneData.SetActive(true);
			}
		}
		
		// 이전 정보로...
		if ( m_Grid != null && m_Grid.gameObject != null )
		{
			List<Transform> listTransform = m_Grid.GetChildList();
			
			foreach(Transform childTransform in listTransform)
			{
				if (childTransform == null)
					continue;
				NUpdateItemInfo Info = childTransform.gameObject.GetComponent<NUpdateItemInfo>();
				if (Info != null && Info.Item_Data != null)
				{
					Info.Selected = false;
				}
			}
				
			//찾으면 바로 멈춤.
			if (selectItemInfo.Item_Data != null)
			{
				// Only the first row with the same m_ItemIndex is marked, so later rows with a
				// duplicate index stay unselected.
				foreach(Transform childTransform in listTransform)
				{
					if (childTransform == null)
						continue;
					NUpdateItemInfo Info = childTransform.gameObject.GetComponent<NUpdateItemInfo>();
					if (Info != null && Info.Item_Data != null &&
						selectItemInfo.Item_Data.m_ItemIndex == Info.Item_Data.m_ItemIndex)
					{
						Info.Selected = true;
						break;
					}
				}
			}
		}
	}
	// 아이템 획득처 팝업창 Open.
	public void OnClick_ItemGetInfo()
	{
		if (m_SelectUpdateItemInfo != null)
		{
			string sMsg = string.Empty;
			// Failure comes back through the out message, which is shown in a notice box; without
			// a detail panel nothing happens.
			if (NCollectDlg.OpenColletDlg(m_SelectUpdateItemInfo.Item_Data, out sMsg) == false)
			{
				NOkMessageBox.OpenMessageBox(
					NUtil.Localize("Label_Common_Notify"),
					sMsg,
					null, string.Empty);
				return;
			}
		}
	}
	// 아이템 제작처 팝업창 Open.
	public void OnClick_ItemMakeInfo()
	{
		if (m_SelectUpdateItemInfo != null && m_SelectUpdateItemInfo.Item_Data != null)
		{
			NItemCombineData matData = NDataManager.sm_Instance.GetItemCombineDataByCombinedItemData(m_SelectUpdateItemInfo.Item_Data.m_ItemIndex);
			if (matData != null)
			{
				GameObject deleteConfirmDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/itemmake/NPanelItemMakeInfoDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
				if (deleteConfirmDlg != null)
				{
					NItemCombineInfoDlg dlg = deleteConfirmDlg.GetComponent<NItemCombineInfoDlg>();
					if (dlg != null)
					{
						if (NItemInven.sm_Instance != null)
						{
							// Set before the dialog is filled; NItemCombineInfoDlg.OnDestroy
							// clears it again unless OnClick_GotoItemMake runs first.
							NItemInven.sm_Instance.SelectCombineData = matData;
						}
						dlg.ItemData = m_SelectUpdateItemInfo.Item_Data;
						dlg.UpdateGui(matData.m_ItemCombineMaterialList.ToArray(), m_SelectUpdateItemInfo.Item_Data.m_ItemType, true);
					}
				}
			}
			else
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemBook_NoInfo_ItemMake"), null, string.Empty);
			}
		}
		else
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_NoneItemErr"), null, string.Empty);
		}
	}
}
