/*
 * Lists every card that has a special-rebirth recipe, sorts it by the chosen stat, and shows it in
 * a scroll grid where each entry is marked by whether the player owns enough materials to make it.
 * Awake builds m_composeCardList from the rebirth table, and the rest of the screen can query it
 * with GetCardRebirthInfo, CheckComposeInst and ComposeMakeCheck. Start fills the sort popup and
 * then triggers the first refresh; the refresh sorts the list, rebuilds the grid, reapplies the
 * selection of NSceneHeroSpecialComposeGui and updates the counter. The list is filled once and
 * only reordered afterwards.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class NHeroSpecialComposeInvenGui : NAddScrollViewItem
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no instance is alive.
	/// </summary>
	public static NHeroSpecialComposeInvenGui sm_Instance = null;


	
	/// <summary>
	/// Static, so the last toggle state is shared by every instance and lasts after the screen
	/// closes; each refresh copies it from m_ToggleHighLow.
	/// </summary>
	[HideInInspector]
	public static bool m_IsLow = false; // 소트 방식 낮은것 - 7~1성

	public UIToggle m_ToggleHighLow;	// 소트 방식 토클
	public UIPopupList m_PopupSort;     // 소트 방식 (인벤 팝업)
	/// <summary>
	/// The array last given to SetPoupList; a refresh maps the popup's display text back to an
	/// entry here.
	/// </summary>
	protected GameSort.SortType[] m_SortTypes;  // 소트 방식 버퍼
	protected GameSort.SortType m_SelectSort = GameSort.SortType.None;  // 선택한 소트 방식
	[HideInInspector]
	List<string> m_CardInvenSortName = new List<string>(); // 소트 방식 (인벤 팝업 이름 설정)

	public UILabel m_txHeroCounter;
	public GameObject m_objEmptyMessage;

	/// <summary>
	/// Blocks UpdateHeroDeckInvenBySession until Start has built the sort popup.
	/// </summary>
	bool bInitStart;
	/// <summary>
	/// One entry per rebirth recipe whose result card exists in the card data; it is filled once in
	/// Awake and only reordered after that.
	/// </summary>
	List<SpecialRebirthInfo> m_composeCardList = new List<SpecialRebirthInfo>();
	
	private void Awake()
	{
		sm_Instance = this;

		bInitStart = false;

		// Built here, not in Start: the screen's Start may look a card up in it first (a model
		// already loaded ends its load at once).
		InitComposeData();	// 몬스터 합성 정보 재료 리스트 만들기
	}

	/// <summary>
	/// bInitStart must be true before UpdateGui runs, or UpdateHeroDeckInvenBySession returns at
	/// once and the grid stays empty.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		bInitStart = true;
		SetPoupList(GameSort.SortTool.CardInvenSpecial);
		
		UpdateGui();
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_composeCardList != null)
			m_composeCardList.Clear ();
		sm_Instance = null;
	}

	/// <summary>
	/// Does nothing when either the popup or the array is null, and then m_SortTypes keeps its old
	/// value. Sort types with an empty display string are left out of both the popup and
	/// m_CardInvenSortName.
	/// </summary>
	public void SetPoupList(GameSort.SortType[] array)
	{
		if (m_PopupSort == null || array == null)
			return;

		m_SortTypes = array;
		
		m_PopupSort.Clear();
		m_CardInvenSortName.Clear();
		
		if (array.Length > 0)
		{
			int SortFirstIndex = -1;
			for (int i = 0; i < array.Length; ++i)
			{
				string sortStr = GameSort.SortTool.GetSortString(array[i]);
				if (string.IsNullOrEmpty(sortStr) == true)
					continue;
				
				if (SortFirstIndex < 0)
					SortFirstIndex = i;
				
				m_CardInvenSortName.Add(sortStr);
				m_PopupSort.AddItem(sortStr);
			}
			
			// The popup is preset only if a name exists at SortFirstIndex in m_CardInvenSortName;
			// when no type has a display string, nothing is set.
			string SortFirstValue = string.Empty;
			if (SortFirstIndex >= 0 && m_CardInvenSortName.Count > SortFirstIndex)
				SortFirstValue = m_CardInvenSortName[SortFirstIndex];
			
			if (string.IsNullOrEmpty(SortFirstValue) == false)
				m_PopupSort.Set(SortFirstValue);
		}
	}
	
	#region 기본 UI Setting

	public void UpdateGui()
	{
		StartCoroutine(UpdateGuiCo());
	}

	/// <summary>
	/// StartCoroutine runs this up to its first yield at once, so the refresh happens in the same
	/// frame; it stops without refreshing if NDataManager is not ready yet.
	/// </summary>
	IEnumerator UpdateGuiCo()
	{
		if (NDataManager.Instance() == null)
			yield break;

		UpdateHeroDeckInven();
	}

	public void UpdateHeroDeckInven()
	{
		UpdateHeroDeckInvenBySession();
	}
	
	public void UpdateHeroDeckInvenBySession(bool bRefresh = false)
	{
		if (bInitStart == false)
			return;

		if (m_ToggleHighLow != null)
			m_IsLow = m_ToggleHighLow.value;
		
		if (m_PopupSort != null && string.IsNullOrEmpty(m_PopupSort.value ) == false )
		{
			// Finds the sort type in m_SortTypes whose display string matches the popup value.
			int indexSorting = -1;
			if (m_SortTypes != null)
			{
				for (int s = 0; s < m_SortTypes.Length; ++s)
				{
					if (GameSort.SortTool.GetSortString(m_SortTypes[s]) == m_PopupSort.value)
					{
						indexSorting = s;
						break;
					}
				}
			}
			// m_SelectSort changes only when a matching type is found; otherwise the previous sort
			// is kept, and its starting value None sorts by grade.
			GameSort.SortType oldSort = m_SelectSort;
			if (indexSorting >= 0 && m_SortTypes != null && indexSorting < m_SortTypes.Length)
			{   
				GameSort.SortType newSort = m_SortTypes[indexSorting];
				if (oldSort != newSort)
				{
					m_SelectSort = newSort;
				}
			}
		}
		
        // UnActiveChild and AddItemSelf come from the base scroll-view class; each refresh calls
        // the first before adding one grid item per valid entry in the loop below.
        UnActiveChild();
		if (m_composeCardList == null)
			return;
		
		// Each case compares one stat; with m_IsLow false the lower value goes first, with it true
		// the higher goes first, and ties go by ascending m_CardIndex. Example: grades 3 and 5
		// give 3, 5 with m_IsLow false and 5, 3 with it true.
		m_composeCardList.Sort(delegate(SpecialRebirthInfo a, SpecialRebirthInfo b)
         {  
			// A null entry or one without card data compares as equal to everything, so its
			// position is left to List.Sort.
			if (a == null || a.CardData == null || b == null || b.CardData == null)
				return 0;

             switch (m_SelectSort)
             {
             // None, Grade and the default case all use the same grade ordering.
             case GameSort.SortType.None:
             case GameSort.SortType.Grade:
                  if (a.CardData.m_InitGrade > b.CardData.m_InitGrade)
                      return m_IsLow ? -1 : 1;
                  else if (a.CardData.m_InitGrade < b.CardData.m_InitGrade)
                      return m_IsLow ? 1 : -1;
                  else return a.CardData.m_CardIndex > b.CardData.m_CardIndex ? 1 : a.CardData.m_CardIndex < b.CardData.m_CardIndex ? -1 : 0;
             case GameSort.SortType.Attack:
                  if (a.CardData.m_AbilityData.m_InitAD > b.CardData.m_AbilityData.m_InitAD)
                      return m_IsLow ? -1 : 1;
                  else if (a.CardData.m_AbilityData.m_InitAD < b.CardData.m_AbilityData.m_InitAD)
                      return m_IsLow ? 1 : -1;
				  	else return a.CardData.m_CardIndex > b.CardData.m_CardIndex ? 1 : a.CardData.m_CardIndex < b.CardData.m_CardIndex ? -1 : 0;
             case GameSort.SortType.Magic:
                  if (a.CardData.m_AbilityData.m_InitAP > b.CardData.m_AbilityData.m_InitAP)
                      return m_IsLow ? -1 : 1;
                  else if (a.CardData.m_AbilityData.m_InitAP < b.CardData.m_AbilityData.m_InitAP)
                      return m_IsLow ? 1 : -1;
				  	else return a.CardData.m_CardIndex > b.CardData.m_CardIndex ? 1 : a.CardData.m_CardIndex < b.CardData.m_CardIndex ? -1 : 0;
             case GameSort.SortType.Defence:
                  if (a.CardData.m_AbilityData.m_InitArmor > b.CardData.m_AbilityData.m_InitArmor)
                      return m_IsLow ? -1 : 1;
                  else if (a.CardData.m_AbilityData.m_InitArmor < b.CardData.m_AbilityData.m_InitArmor)
                      return m_IsLow ? 1 : -1;
				  	else return a.CardData.m_CardIndex > b.CardData.m_CardIndex ? 1 : a.CardData.m_CardIndex < b.CardData.m_CardIndex ? -1 : 0;
             case GameSort.SortType.Regist:
                  if (a.CardData.m_AbilityData.m_InitResist > b.CardData.m_AbilityData.m_InitResist)
                      return m_IsLow ? -1 : 1;
                  else if (a.CardData.m_AbilityData.m_InitResist < b.CardData.m_AbilityData.m_InitResist)
                      return m_IsLow ? 1 : -1;
				  	else return a.CardData.m_CardIndex > b.CardData.m_CardIndex ? 1 : a.CardData.m_CardIndex < b.CardData.m_CardIndex ? -1 : 0;
             case GameSort.SortType.Life:
                  if (a.CardData.m_AbilityData.m_InitHP > b.CardData.m_AbilityData.m_InitHP)
                      return m_IsLow ? -1 : 1;
                  else if (a.CardData.m_AbilityData.m_InitHP < b.CardData.m_AbilityData.m_InitHP)
                      return m_IsLow ? 1 : -1;
				  	else return a.CardData.m_CardIndex > b.CardData.m_CardIndex ? 1 : a.CardData.m_CardIndex < b.CardData.m_CardIndex ? -1 : 0;
             case GameSort.SortType.Mana:
                  if (a.CardData.m_AbilityData.m_InitMana > b.CardData.m_AbilityData.m_InitMana)
                      return m_IsLow ? -1 : 1;
                  else if (a.CardData.m_AbilityData.m_InitMana < b.CardData.m_AbilityData.m_InitMana)
                      return m_IsLow ? 1 : -1;
				  	else return a.CardData.m_CardIndex > b.CardData.m_CardIndex ? 1 : a.CardData.m_CardIndex < b.CardData.m_CardIndex ? -1 : 0;
             case GameSort.SortType.Critical:
                 if (a.CardData.m_AbilityData.m_InitFatalChance > b.CardData.m_AbilityData.m_InitFatalChance)
                     return m_IsLow ? -1 : 1;
                 else if (a.CardData.m_AbilityData.m_InitFatalChance < b.CardData.m_AbilityData.m_InitFatalChance)
                     return m_IsLow ? 1 : -1;
                  else return a.CardData.m_CardIndex > b.CardData.m_CardIndex ? 1 : a.CardData.m_CardIndex < b.CardData.m_CardIndex ? -1 : 0;
             default:
                 if (a.CardData.m_InitGrade > b.CardData.m_InitGrade)
                     return m_IsLow ? -1 : 1;
                 else if (a.CardData.m_InitGrade < b.CardData.m_InitGrade)
                     return m_IsLow ? 1 : -1;
                 else return a.CardData.m_CardIndex > b.CardData.m_CardIndex ? 1 : a.CardData.m_CardIndex < b.CardData.m_CardIndex ? -1 : 0;
             }
         });
		
		for (int i = 0; i < m_composeCardList.Count; ++i)
		{
            if (m_composeCardList[i] == null)
				continue;
            if (m_composeCardList[i].CardData == null)
				continue;

			// 등급 제한은 UI 갱신후 조작으로 
			GameObject itemself = AddItemSelf();
			if (itemself)
			{
				NUpdateCardInstInfo cardinst = itemself.GetComponent<NUpdateCardInstInfo>();
				if (cardinst != null)
				{
					itemself.SetActive(true);
                    cardinst.Card_Data = m_composeCardList[i].CardData;
					// The make-check flag is computed from current inventory on every refresh, so
					// owned materials must be up to date before this runs.
					cardinst.SetMakeCheck(ComposeMakeCheck(cardinst.Card_Data));
                }
			}
		}
		// Rebuilding the grid clears the visual selection, so the card chosen on the parent screen
		// is marked again here.
		ShowSelectBox(NSceneHeroSpecialComposeGui.Instance().SelectCardData, true);
		ResetPosition();

		UpdateHeroCounter();
	}

	// 카드갯수 갱신
	public void UpdateHeroCounter()
	{
		// Counts only active grid children that carry NUpdateCardInstInfo, which are the items
		// made by the last refresh; with zero, the empty message is shown.
		int max_card_cnt = 0;

		if (mGrid != null)
		{
			for (int i = 0; i < mGrid.transform.childCount; i++)
			{
				NUpdateCardInstInfo cardinst = mGrid.transform.GetChild(i).GetComponent<NUpdateCardInstInfo>();

				if (cardinst != null && cardinst.gameObject != null && cardinst.gameObject.activeSelf == true)
				{
					max_card_cnt++;
				}
			} 
		}

		if (m_txHeroCounter != null)
			m_txHeroCounter.text = max_card_cnt.ToString();

		bool bEmptyMessage = true;
		if (m_objEmptyMessage != null)
		{
			if (max_card_cnt > 0)
				bEmptyMessage = false;

			m_objEmptyMessage.SetActive(bEmptyMessage);
		}
	}
	// 선택된 카드 색 표시
	public void ShowSelectBox(NCardData cardData, bool check)
	{
		if (cardData == null)
			return;

		// Only active items are touched: the item whose card index matches gets check, and any
		// other selected item is deselected, so at most the matching items stay selected.
		for (int i = 0; i < mGrid.transform.childCount; i++)
		{
			Transform tChild = mGrid.transform.GetChild(i);
			NUpdateCardInstInfo cardinst = tChild.GetComponent<NUpdateCardInstInfo>();
			if (cardinst!=null && cardinst.gameObject.activeSelf == true)
			{
				cardinst.gameObject.SetActive(true);
				bool _neworlevelup = check;
				if (cardData.m_CardIndex == cardinst.Card_Data.m_CardIndex)
				{
					cardinst.SetSelected(check);
				}
				else
				{
					if (cardinst.Selected == false)
						continue;

					cardinst.SetSelected(false);
				}
			}
		}
	}
	// 합성 재료인지 체크
	public NCardSpecialRebirth GetCardRebirthInfo(NCardData cardData)
	{
		// Linear scan for the first entry with the same m_CardIndex; returns null when the card
		// has no recipe or cardData is null's index is absent.
		if (m_composeCardList != null)
		{
			for (int i = 0; i < m_composeCardList.Count; ++i)
			{
				if (cardData.m_CardIndex == m_composeCardList[i].CardData.m_CardIndex)
				{
					return m_composeCardList[i].info;
				}
			}
		}
        return null;
	}

	public void InitComposeData()
	{
		if (NDataManager.Instance() != null && NDataManager.Instance().DATA_CARDPECIALREBIRTHDATA_MAP != null)
		{
			// The list follows the map's enumeration order until the first sort; map values that
			// are null, or whose m_Index finds no card data, are skipped.
			foreach (KeyValuePair<int, NCardSpecialRebirth> data in NDataManager.Instance().DATA_CARDPECIALREBIRTHDATA_MAP)
			{
				if (data.Value == null)
					continue;

				NCardData cardData = NDataManager.Instance().FindCardData(data.Value.m_Index);

				if (cardData != null && m_composeCardList != null)
				{
					SpecialRebirthInfo Info = new SpecialRebirthInfo();
					Info.CardData = cardData;
					Info.info = data.Value;
					// 리스트에 추가.
					m_composeCardList.Add(Info);
				}
			}
		}
	}
	// 합성 재료인지 체크
	public bool CheckComposeInst(int index)
	{
		// True when any entry's card index equals index; false for an empty list.
		if (m_composeCardList != null)
		{
			for (int i = 0; i < m_composeCardList.Count; ++i)
			{
				if (m_composeCardList[i].CardData.m_CardIndex == index)
					return true;
			}
		}

		return false;
	}

	// 합성 가능 카드 인지 체크
	public bool ComposeMakeCheck(NCardData cardData)
	{
		// Returns true only when a recipe exists and every required monster, item and first goods
		// entry is covered; a null card or a card without a recipe gives false.
		if (cardData != null)
		{
			NCardSpecialRebirth rebirthInfo = GetCardRebirthInfo(cardData);
			if (rebirthInfo != null)
			{
				// 몬스터 검사
				if(rebirthInfo.m_MatCardList != null && NCardTroopInven.sm_Instance && NCardTroopInven.Instance().TroopDic != null)
				{
					foreach (NCardSpecialRebirth.ComposeMatInfo matInfo in rebirthInfo.m_MatCardList)
					{
						// A material with count 0 is not required and is skipped.
						if (matInfo.count == 0)
							continue;

						List<NCardInstance> matInstList = NCardTroopInven.Instance().TroopDic.FindCardInstList(matInfo.index);
						// Example: a recipe needing 3 copies of a card while the troop inventory
						// holds 2 gives false.
						if (matInstList == null || matInstList.Count < matInfo.count)
						{
							return false;
						}
					}
				}
				// 아이템 검사
				if (rebirthInfo.m_MatItemList != null && NItemInven.Instance() != null)
				{
					foreach (NCardSpecialRebirth.ComposeMatInfo matInfo in rebirthInfo.m_MatItemList)
					{
						if (matInfo.count == 0)
							continue;

						List<NItemInstance> matInstList = NItemInven.Instance().FindItemInstListByIndex(matInfo.index);
						if (matInstList == null || matInstList.Count < matInfo.count)
						{
							return false;
						}
					}
				}
				else
				{
					// A recipe with no item list, or no item inventory instance, counts as not
					// makeable.
					return false;
				}
				// 재화 검사
				if (rebirthInfo.m_MatGoodsList != null && rebirthInfo.m_MatGoodsList.Count > 0)
				{
					// Only the first goods entry is checked, against the Ruby or Diamond balance.
					NItemData itemInfo = NDataManager.Instance().FindItemData(rebirthInfo.m_MatGoodsList[0].index);
					if (itemInfo != null)
					{
						// For any item type other than Ruby or Diamond the balance stays 0, so any
						// positive cost fails the check.
						uint userWealth = 0;
						switch(itemInfo.m_ItemType)
						{
						case NItemType.Ruby:
							userWealth = NUserInstance.Instance().Ruby;
							break;
						case NItemType.Diamond:
							userWealth = NUserInstance.Instance().Diamond;
							break;
						}

						if (userWealth < rebirthInfo.m_MatGoodsList[0].count)
						{
							return false;
						}
					}
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return true;
	}
	#endregion

	/// <summary>
	/// Pairs a result card with its rebirth recipe so the list can be sorted by card stats while
	/// keeping the recipe.
	/// </summary>
	public class SpecialRebirthInfo
	{
		public NCardData CardData;
		public NCardSpecialRebirth info;
	}
}
