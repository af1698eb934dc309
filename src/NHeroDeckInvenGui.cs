/*
 * Builds and maintains a scrolling grid of hero card items from the deck card list held by
 * NCardTroopInven. UpdateHeroDeckInvenBySession is the main rebuild: it reads the sort popup and
 * the high/low toggle, remembers which items are selected, and hides the existing children. It
 * then filters and groups the cards in GetCardClassifying, orders each group with CardSort, and
 * re-adds them with their selection restored. The Set* methods only change filter or sort fields,
 * so they must be called before a rebuild to have any effect. The other methods find, refresh,
 * select or remove single items by walking mGrid's children, and HeroGradeSelect feeds matching
 * cards to the hero sell dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NHeroDeckInvenGui : NAddScrollViewItem
{
	/// <summary>
	/// Last instance to run Awake; OnDestroy clears it, so other code must check for null before
	/// using it.
	/// </summary>
	public static NHeroDeckInvenGui sm_Instance = null;
	public static NHeroDeckInvenGui Instance() { return sm_Instance; }

	public UILabel m_lbEmptyMessage;
	public UILabel m_txTitle;
	public UILabel m_txHeroCounter;
	public UILabel m_txHeroCounterMax;

	public UIPopupList m_PopupSort;
	public GameObject m_ToggleParent;
	public UIToggle m_ToggleHighLow;

	public GameObject m_HeroSellPrefab;
	public GameObject m_SellButton;

	public GameObject m_spSelectBox;

	[HideInInspector]
	private List<string> m_CardInvenSortName = new List<string>();            // 카드 인벤 sort 문자열

	/// <summary>
	/// Two reusable players that CardSort rebuilds for each compared pair to get total stats; if
	/// either is unset, CardSort falls back to the card's initial ability values.
	/// </summary>
	public NPlayer m_ComparePlayerA;
	public NPlayer m_ComparePlayerB;

	/// <summary>
	/// Static, so every instance shares it; the rebuild copies it from m_ToggleHighLow, and it
	/// flips the direction of every comparison in CardSort.
	/// </summary>
	[HideInInspector] public static bool m_IsLow = false;

	[HideInInspector]
	public bool m_Equip = true;

	/// <summary>
	/// Card guid the select box was last placed on; ShowSelectBox uses it to skip repeated
	/// placement on the same card.
	/// </summary>
	protected string m_lastSelectGuid = null;
	protected GameSort.SortType[] m_SortTypes;
	protected GameSort.SortType m_SelectSort;
	/// <summary>
	/// Grouping flags that GetCardClassifying reads; the rebuild sets both back to false once it
	/// has classified the cards, so they apply to one rebuild only.
	/// </summary>
	protected bool m_bFirstNewTopSort = false;
	protected bool m_bFirstEnhanceAmpTopSort = false;
	protected bool m_ExceptionTroop = false;
	protected bool m_ExceptMasterCard = false;
	protected bool m_ExceptSendGuild = false;
	protected bool m_ExceptSendTraining = false;
	protected bool m_ExceptLockCard = false;
	protected bool m_ExceptPeriod = false;
	protected bool m_ExceptEndPeriod = false;
	protected bool m_ExceptMaxGrade = false;
	protected bool m_ExceptionMaxLevel = false;
	/// <summary>
	/// Card guid that is left out of every rebuild; SetExceptCardGuid also removes its item at
	/// once.
	/// </summary>
	protected string m_ExceptCardGuid = string.Empty;

	/// <summary>
	/// Minimum level a card needs to be listed; with the default 0, no card with a non-negative
	/// level is filtered out.
	/// </summary>
	protected int m_ExceptUnderLevel = 0;

	/// <summary>
	/// When not empty, only cards whose index is in this list are shown; entries build up across
	/// SetSelectCardIndex calls.
	/// </summary>
	protected List<uint> m_SelectCardIndexs = new List<uint>();
	/// <summary>
	/// Zero disables the grade filter; any positive value keeps only cards of exactly that grade.
	/// </summary>
	protected int m_SelectCardGrade = 0;
	// 강화 교체 시스템
	protected int m_SelectCardEnhance = 0;
	// card_group을 비교하여 true면 보인다
	protected bool m_SelectGroupCheck = true;
	protected List<int> m_SelectCardGroups = new List<int>();

	void Awake()
	{
		sm_Instance = this;
	}

	/// <summary>
	/// Runs the base setup first, then sets the sell button for the current stage and starts with
	/// the select box hidden until ShowSelectBox places it.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		UpdateInvenoGui();

		if (m_spSelectBox)
			m_spSelectBox.SetActive(false);

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	/// <summary>
	/// Fills the sort popup with the display string of each sort type, skipping types that have no
	/// string, and stores the array so the rebuild can map the chosen popup entry back to a sort
	/// type. A null popup or null array leaves everything as it was.
	/// </summary>
	public void SetPoupList(GameSort.SortType[] array)
	{
		if (m_PopupSort == null || array == null)
		{
			return;
		}

		m_SortTypes = array;
		m_PopupSort.Clear();

		if (array.Length > 0)
		{
			// 유효한 값을 찾아 봅니다.
			int selectIndex = -1;
			// 기본값이 유효한지 체크
			for (int idx = 0; idx < array.Length; ++idx)
			{
				string txt = GameSort.SortTool.GetSortString(array[idx]);
				if (string.IsNullOrEmpty(txt))
				{
					continue;
				}

				if (selectIndex < 0)
				{
					// 기본 값에 index를 직용시킴.
					selectIndex = idx;
				}

				m_CardInvenSortName.Add(txt);
				m_PopupSort.AddItem(txt);
			}

			// 기본값을 선택
			string selSortString = string.Empty;
			if (selectIndex >= 0 && m_CardInvenSortName.Count > selectIndex)
			{
				selSortString = m_CardInvenSortName[selectIndex];
			}
			if (!string.IsNullOrEmpty(selSortString))
			{
				m_PopupSort.Set(selSortString);
			}
		}
	}

	/// <summary>
	/// Linear search of the grid children by Card_Seq; returns the first match or null.
	/// </summary>
	public NUpdateCardInstInfo FindCharCardGui(NCardInstance cardInst)
	{
		if (mGrid == null)
		{
			return null;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui != null && charCardGui.Card_Inst.Card_Seq == cardInst.Card_Seq)
			{
				return charCardGui;
			}
		}

		return null;
	}

	public NUpdateCardInstInfo FindCharCardGuiByIndex(int cardIndex)
	{
		if (mGrid == null)
		{
			return null;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui != null && charCardGui.Card_Inst != null && charCardGui.Card_Inst.m_CardData != null &&
				charCardGui.Card_Inst.m_CardData.m_CardIndex == cardIndex)
			{
				return charCardGui;
			}
		}

		return null;
	}

	/// <summary>
	/// Converts each item's CardGuid string to a number before comparing it with the given guid.
	/// </summary>
	public NUpdateCardInstInfo FindCharCardGuiByGuid(ulong guid)
	{
		if (mGrid == null)
		{
			return null;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui != null && charCardGui.Card_Inst != null)
			{
				ulong cardGuid = System.Convert.ToUInt64(charCardGui.Card_Inst.CardGuid);
				if (cardGuid == guid)
					return charCardGui;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first item in grid order whose card group matches, even when several cards share
	/// that group.
	/// </summary>
	public NUpdateCardInstInfo FindCharCardGuiByGroup(int cardGroup)
	{
		if (mGrid == null)
		{
			return null;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui != null && charCardGui.Card_Inst != null && charCardGui.Card_Inst.m_CardData != null && charCardGui.Card_Inst.m_CardData.m_CardGroup == cardGroup)
			{
				return charCardGui;
			}
		}

		return null;
	}

	/// <summary>
	/// Restarts the item's refresh from its card instance for the first item whose guid matches;
	/// nothing happens if no item matches.
	/// </summary>
	public void UpdateCharCardGui(string cardguid)
	{
		if (mGrid == null)
		{
			return;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui == null || charCardGui.Card_Inst == null)
				continue;

			if (charCardGui.Card_Inst.m_CardGuid == cardguid)
			{
				charCardGui.StartUpdateByCardInstCo();
				return;
			}
		}
	}

	public NUpdateCardInstInfo FindCharCardGui(string cardguid)
	{
		if (mGrid == null)
		{
			return null;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui == null || charCardGui.Card_Inst == null)
				continue;

			if (charCardGui.Card_Inst.m_CardGuid == cardguid)
			{
				return charCardGui;
			}
		}

		return null;
	}

	public void UpdateGui()
	{
		StartCoroutine(UpdateGuiCo());
	}

	/// <summary>
	/// Waits for nothing; it leaves without rebuilding when the data manager does not exist yet.
	/// </summary>
	IEnumerator UpdateGuiCo()
	{
		if (NDataManager.sm_Instance == null)
		{
			yield break;
		}

		// 카드 인벤 업데이트 
		UpdateHeroDeckInven();
	}

	/// <summary>
	/// When the inventory is marked dirty, it asks the session to fetch card inventory info instead
	/// of rebuilding from the local list right away.
	/// </summary>
	public virtual void UpdateHeroDeckInven()
	{
		// 카드 인벤 업데이트 여부
		if (NCardTroopInven.sm_Instance.DirtyFlag == true)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardInvenInfo());
		}
		else
		{
			UpdateHeroDeckInvenBySession();
		}
	}

	/// <summary>
	/// Gathers the Card_Seq of each active, selected item, with no duplicates; inactive children
	/// left from an earlier rebuild are skipped.
	/// </summary>
	protected List<ulong> SelectedObjects()
	{
		List<ulong> result = new List<ulong>();

		if (mGrid == null)
		{
			return result;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			if (childTrs == null || !childTrs.gameObject.activeSelf)
				continue;

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui == null || !charCardGui.Selected || charCardGui.Card_Inst == null)
				continue;

			if (!result.Contains(charCardGui.Card_Inst.Card_Seq))
				result.Add(charCardGui.Card_Inst.Card_Seq);
		}

		return result;
	}

	// 파라미터로 체크하는 것 보다 변수를 최대한 이용하는 것으로 처리한다.
	public void UpdateHeroDeckInvenBySession(bool bRefresh = false)
	{
		if (m_ToggleHighLow != null)
			m_IsLow = m_ToggleHighLow.value;

		if (m_PopupSort != null && !string.IsNullOrEmpty(m_PopupSort.value))
		{
			// The popup index is mapped back to m_SortTypes by skipping sort types whose string is
			// empty, the same way SetPoupList adds items in array order.
			int popupIndex = m_PopupSort.items.IndexOf(m_PopupSort.value);
			int index = -1;
			if (m_SortTypes != null && popupIndex >= 0)
			{
				for (int idx = 0, shown = 0; idx < m_SortTypes.Length; ++idx)
				{
					if (string.IsNullOrEmpty(GameSort.SortTool.GetSortString(m_SortTypes[idx])))
						continue;
					if (shown++ == popupIndex)
					{
						index = idx;
						break;
					}
				}
			}
			// The sort type changes only when the popup entry maps to a valid index; otherwise the
			// last sort type stays in use.
			GameSort.SortType beforSort = m_SelectSort;
			if (index >= 0 && m_SortTypes != null && index < m_SortTypes.Length)
			{
				// index를 이용하면 js에서 설정한 순서와 일치시킬수 있다.
				GameSort.SortType newSort = m_SortTypes[index];
				if (beforSort != newSort)
				{
					m_SelectSort = newSort;
				}
			}
		}

		// Must run before UnActiveChild, because the selection it reads comes from the items that
		// call hides.
		List<ulong> selecteds = SelectedObjects();

		// 이 함수를 실행하면 인벤에 추가된 카드들이 false상태로 바뀌기 때문에 상태값을 특정 변수에 넣어두고 셋팅해야한다.
		UnActiveChild();

		List<NCardInstance> list_amp_cards = new List<NCardInstance>();
		List<NCardInstance> list_new_cards = new List<NCardInstance>();
		List<NCardInstance> list_troop_in_cards = new List<NCardInstance>();
		List<NCardInstance> list_guild_in_cards = new List<NCardInstance>();
		List<NCardInstance> list_other_cards = new List<NCardInstance>();

		List<NCardInstance> all_cards = null;
		if (NCardTroopInven.sm_Instance != null)
		{
			// Items are drawn from the full deck card list; filtering happens in
			// GetCardClassifying.
			all_cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList();
		}

		// 개별 카드 필터
		GetCardClassifying(all_cards, ref list_amp_cards, ref list_new_cards, ref list_troop_in_cards, ref list_guild_in_cards, ref list_other_cards);

		// Set back to false after classification, so SetFirstNewTopSort and
		// SetFirstEnhanceAmpTopSort must be called again before each rebuild that needs them.
		m_bFirstNewTopSort = false;
		m_bFirstEnhanceAmpTopSort = false;

		// 강화 카드 젤 상위
		if (list_amp_cards.Count > 1)
			list_amp_cards.Sort(CardSort);

		// 신규 카드 젤 상위
		if (list_new_cards.Count > 1)
			list_new_cards.Sort(CardSort);

		// 출진 카드 젤 상위
		if (list_troop_in_cards.Count > 1)
			list_troop_in_cards.Sort(CardSort);

		// 길드 파견
		if (list_guild_in_cards.Count > 1)
			list_guild_in_cards.Sort(CardSort);

		// 나머지 카드
		if (list_other_cards.Count > 1)
			list_other_cards.Sort(CardSort);

		// 개별 카드 그리기

		AddCardGui(list_amp_cards, ref selecteds);
		AddCardGui(list_new_cards, ref selecteds);
		AddCardGui(list_troop_in_cards, ref selecteds);
		AddCardGui(list_guild_in_cards, ref selecteds);
		AddCardGui(list_other_cards, ref selecteds);

		// Resets the scroll position after the rebuild and updates the count labels.
		ResetPosition();
		UpdateHeroCounter();
	}

	// 절대로 여기서 정렬은 하지 않도록 한다.
	public void UpdateHeroDeckEmphasis()
	{
		if (mGrid == null)
		{
			return;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui == null)
				continue;

			charCardGui.UpdateEmphasis();
		}
	}

	/// <summary>
	/// Sorts each card into exactly one of five lists. Exclusion rules run first and drop a card on
	/// the first match; the first grouping rule that matches, in the order amp, new, troop, guild,
	/// then other, decides its list. Null cards, cards without data, and cards already placed in
	/// any list are skipped, so a duplicate in the source shows only once.
	/// </summary>
	protected void GetCardClassifying(List<NCardInstance> card_all, ref List<NCardInstance> amp_cards, ref List<NCardInstance> new_cards, ref List<NCardInstance> troop_in_cards, ref List<NCardInstance> guild_in_cards, ref List<NCardInstance> other_cards)
	{
		if (card_all == null)
			return;

		for (int i = 0; i < card_all.Count; i++)
		{
			NCardInstance inst = card_all[i];

			if (inst == null || inst.m_CardData == null)
				continue;

			// Five linear Contains scans for each card keep any card in at most one list.
			if (amp_cards.Contains(inst) || new_cards.Contains(inst) || troop_in_cards.Contains(inst) || guild_in_cards.Contains(inst) || other_cards.Contains(inst))
				continue;

			if (inst.m_CardGuid == this.m_ExceptCardGuid)
				continue;

			// 편성중인 카드
			bool bNowInTroop = inst.BaseInfo.InTroopCheck();
			if (m_ExceptionTroop && bNowInTroop)
			{
				continue;
			}

			// 길드 매니저 진입시 방장 제외
			if (m_ExceptMasterCard && inst.IsMasterCard())
			{
				continue;
			}

			// 길드 파견 제외
			if (m_ExceptSendGuild && inst.IsSendTroop)
			{
				continue;
			}

			// 길드 트레이닝 파견 제외
			if (m_ExceptSendTraining && inst.IsSendTraining)
			{
				continue;
			}

			// 잠김 제외
			if (m_ExceptLockCard && inst.IsLock)
			{
				continue;
			}

			// 최대 승급인 카드는 제외
			if (m_ExceptMaxGrade && inst.GetCardGrade() == (int)NConstantsCS.Restriction.MaxCardGrade)
			{
				continue;
			}

			// 만기 제외
			if (m_ExceptPeriod && inst.GetPeriodCheck())
			{
				continue;
			}

			// 만기 대상 카드
			if (m_ExceptEndPeriod && inst.GetPeriodEndCheck())
			{
				continue;
			}

			// 카드 강화 이미지에 해당되는 것만 검색 되도록 
			if (m_SelectCardIndexs.Count > 0)
			{
				// Keeps the card only when its card index is in m_SelectCardIndexs, for example
				// indexes {101, 205} keep only cards with index 101 or 205.
				int ret = m_SelectCardIndexs.FindIndex((s) =>
				{
					return s == inst.m_CardIndex;
				});

				// 없으면 리턴
				if (ret < 0)
					continue;
			}

			// 같은 승급인 카드들만 표시
			if (m_SelectCardGrade > 0)
			{
				if (inst.GetCardGrade() != m_SelectCardGrade)
					continue;
			}

			// 특정 레벨 이상인 카드들만 표시 
			if (inst.Level < m_ExceptUnderLevel)
			{
				continue;
			}

			// 레벨이 최대인 등급 제외
			if (m_ExceptionMaxLevel && inst.Level >= inst.MaxLevel)
			{
				continue;
			}

			// 강화 교체 같은 강화인 카드들만 표시 
			if (m_SelectCardEnhance > 0)
			{
				if (inst.GetCardEnhance() != m_SelectCardEnhance)
					continue;
			}

			// 같은 그룹만 표시
			if (m_SelectCardGroups.Count > 0 && m_SelectGroupCheck == true)
			{
				if (m_SelectCardGroups.Contains(inst.m_CardData.m_CardGroup) == false)
					continue;
			}

			// An EnhanceAmp above 1 counts as amplified; exactly 1 goes on to the later rules.
			if (m_bFirstEnhanceAmpTopSort && inst.m_CardData.m_EnhanceAmp > 1f)
			{
				amp_cards.Add(inst);
				continue;
			}

			// 신규 표시(new)
			if (m_bFirstNewTopSort && inst.newCard == true)
			{
				new_cards.Add(inst);
				continue;
			}

			// Troop and guild/training cards get their own groups only under the Default sort;
			// with any other sort they go to the other list and are sorted with everything else.
			if (bNowInTroop && m_SelectSort == GameSort.SortType.Default)
			{
				troop_in_cards.Add(inst);
				continue;
			}

			if (inst.IsSendTraining || inst.IsSendTroop)
			{
				if (m_SelectSort == GameSort.SortType.Default)
				{
					guild_in_cards.Add(inst);
					continue;
				}
			}

			other_cards.Add(inst);
		}
	}

	/// <summary>
	/// Adds one grid item for each card that has data and marks it selected if its Card_Seq is in
	/// selecteds. A null or empty list adds nothing.
	/// </summary>
	protected void AddCardGui(List<NCardInstance> cards, ref List<ulong> selecteds)
	{
		if (cards == null || cards.Count <= 0)
			return;

		for (int i = 0; i < cards.Count; i++)
		{
			if (cards[i] == null || cards[i].m_CardData == null) continue;

			GameObject itemObj = AddItemSelf();
			if (itemObj)
			{
				NUpdateCardInstInfo charCardGui = itemObj.GetComponent<NUpdateCardInstInfo>();
				if (charCardGui != null)
				{
					charCardGui.Card_Inst = cards[i];

					// The lambda runs inside FindIndex during this same iteration, so the captured
					// i still refers to the current card.
					bool bFind = selecteds != null && selecteds.FindIndex((ulong s) => { return s == cards[i].Card_Seq; }) >= 0;
					charCardGui.SetSelected(bFind);
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the item whose guid matches cardInst; if there is none, appends a new item at the
	/// end of the grid without sorting or selection, then updates the position and counts.
	/// </summary>
	public void UpdateHeroDeckInven(NCardInstance cardInst)
	{
		if (mGrid == null)
		{
			return;
		}

		if (cardInst == null)
		{
			Debug.Log("UpdateHeroDeckInven::cardInst is null.");
			return;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui != null)
			{
				if (charCardGui.Card_Inst == null)
					continue;

				if (charCardGui.Card_Inst.m_CardGuid == cardInst.m_CardGuid)
				{
					charCardGui.StartUpdateByCardInstCo();
					return;
				}
			}
		}

		GameObject itemObj = AddItemSelf();
		if (itemObj == null)
		{
			Debug.Log("UpdateHeroDeckInven::NCharCardGui check.");
			return;
		}

		NUpdateCardInstInfo newCharCardGui = itemObj.GetComponent<NUpdateCardInstInfo>();
		if (newCharCardGui != null)
		{
			newCharCardGui.Card_Inst = cardInst;
		}

		ResetPosition();
		UpdateHeroCounter();
	}

	/// <summary>
	/// Counts every card in the deck list, not only the items that pass the filters; a count of 0
	/// hides both count labels and shows the empty message instead.
	/// </summary>
	public virtual void UpdateHeroCounter()
	{
		int counter = 0;
		if (NCardTroopInven.sm_Instance != null)
		{
			List<NCardInstance> cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList();
			counter = cards.Count;
		}

		bool showTxHeroCounter = (counter > 0);

		if (m_txHeroCounter != null)
		{
			m_txHeroCounter.gameObject.SetActive(showTxHeroCounter);
			m_txHeroCounter.text = counter.ToString();
		}

		if (m_txHeroCounterMax != null)
		{
			m_txHeroCounterMax.gameObject.SetActive(showTxHeroCounter);
			// The maximum comes from the user's card inventory limit, for example "/200" beside a
			// count of 57.
			m_txHeroCounterMax.text = string.Format("/{0}", NUserInstance.sm_Instance.BaseInfo.card_inven_max_count);
		}

		if (m_lbEmptyMessage != null)
		{
			m_lbEmptyMessage.gameObject.SetActive(!showTxHeroCounter);
		}
	}

	/// <summary>
	/// Clears the selection on every grid item, including hidden ones left from the last rebuild.
	/// </summary>
	public void UpdateHeroUnSelect()
	{
		if (mGrid == null)
		{
			return;
		}

		for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
		{
			Transform childTrs = mGrid.transform.GetChild(idx);

			NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
			if (charCardGui != null)
			{
				charCardGui.SetSelected(false);
			}
		}
	}

	// 신규 최상단 표시 할것인지
	public void SetFirstNewTopSort(bool bFirstNewTopSort)
	{
		this.m_bFirstNewTopSort = bFirstNewTopSort;
	}

	/// <summary>
	/// [강화 교체] 강화 카드 우선 표시
	/// </summary>
	/// <param name="bFirstEnhanceAmpTopSort"></param>
	public void SetFirstEnhanceAmpTopSort(bool bFirstEnhanceAmpTopSort)
	{
		this.m_bFirstEnhanceAmpTopSort = bFirstEnhanceAmpTopSort;
	}

	/// <summary>
	/// 같은 카드 그룹 비교 사용 Default = true
	/// </summary>
	/// <param name="bSelectGroupCheck"></param>
	public void SetGroupCheck(bool bSelectGroupCheck)
	{
		m_SelectGroupCheck = bSelectGroupCheck;
	}

	/// <summary>
	/// A null array is ignored; each group is added through the single overload, so duplicates are
	/// skipped.
	/// </summary>
	public void SetSelectCardGroup(int[] selectCardGroups)
	{
		if (selectCardGroups == null)
			return;

		for (int i = 0; i < selectCardGroups.Length; ++i)
		{
			SetSelectCardGroup(selectCardGroups[i]);
		}
	}

	// 같은 그룹
	public void SetSelectCardGroup(int selectCardGroup)
	{
		// Groups build up across calls; none of the methods here removes them.
		if (m_SelectCardGroups.Contains(selectCardGroup) == false) m_SelectCardGroups.Add(selectCardGroup);
	}

	public void SetExceptionMaxLevel(bool bExceptionMaxLevel)
	{
		this.m_ExceptionMaxLevel = bExceptionMaxLevel;
	}

	public void SetExceptMaxGrade(bool bSelectMaxGrade)
	{
		m_ExceptMaxGrade = bSelectMaxGrade;
	}

	public void SetExceptPeriod(bool bExceptPeriod)
	{
		m_ExceptPeriod = bExceptPeriod;
	}

	public void SetExceptEndPeriod(bool bExceptEndPeriod)
	{
		m_ExceptEndPeriod = bExceptEndPeriod;
	}

	public void SetExceptionTroop(bool bExceptionTroop)
	{
		m_ExceptionTroop = bExceptionTroop;
	}

	public void SetExceptMasterCard(bool bExceptMasterCard)
	{
		m_ExceptMasterCard = bExceptMasterCard;
	}

	public void SetExceptSendGuild(bool bExceptSendGuild)
	{
		m_ExceptSendGuild = bExceptSendGuild;
	}
	public void SetExceptSendTraining(bool bExceptSendTraining)
	{
		m_ExceptSendTraining = bExceptSendTraining;
	}

	public void SetExceptLockCard(bool bExceptDeckCard)
	{
		m_ExceptLockCard = bExceptDeckCard;
	}

	/// <summary>
	/// Besides storing the guid for later rebuilds, a non-empty guid removes the matching item at
	/// once through the string overload, which parses it as a number.
	/// </summary>
	public void SetExceptCardGuid(string exceptCardGuid)
	{
		m_ExceptCardGuid = exceptCardGuid;
		if (!string.IsNullOrEmpty(m_ExceptCardGuid))
		{
			RemoveCard(m_ExceptCardGuid);
		}
	}

	public void SetExceptUnderLevel(int bExceptUnderLevel)
	{
		m_ExceptUnderLevel = bExceptUnderLevel;
	}

	public void SetSelectCardIndex(uint selectCardIndex)
	{
		if (m_SelectCardIndexs.Contains(selectCardIndex) == false) m_SelectCardIndexs.Add(selectCardIndex);
	}

	public void SetSelectCardGrade(int selectCardGrade)
	{
		m_SelectCardGrade = selectCardGrade;
	}

	// 강화 교체 같은 강화만
	public void SetSelectCardEnhance(int selectCardEnhance)
	{
		m_SelectCardEnhance = selectCardEnhance;
	}

	public void SetSortType(GameSort.SortType sortType)
	{
		m_SelectSort = sortType;
	}

	/// <summary>
	/// 리스트 우측 카드 중 선택되어 사라질 카드의 컴포넌트를 삭제하여
	/// 인벤에서 카드가 사라져 보이도록 구현
	/// </summary>
	/// <param name="removeCardSeqList"></param>
	public void RemoveCard(List<ulong> removeCardSeqList)
	{
		if (mGrid == null || removeCardSeqList == null)
		{
			return;
		}

		for (int j = 0; j < removeCardSeqList.Count; j++)
		{
			for (int i = 0; i < mGrid.transform.childCount; ++i)
			{
				NUpdateCardInstInfo charCardGui = mGrid.transform.GetChild(i).GetComponent<NUpdateCardInstInfo>();
				if (charCardGui != null)
				{
					if (charCardGui.Card_Inst.Card_Seq == removeCardSeqList[j])
					{
						// 연관 관계 끊고 Destory
						charCardGui.gameObject.transform.parent = null;
						Destroy(charCardGui.gameObject);
						break;
					}
				}
			}
		}

		// 그리드 재정렬
		RepositionGrid();

		UpdateHeroCounter();
	}

	/// <summary>
	/// ulong.Parse throws on text that is not a number, so the guid must be numeric; the parsed
	/// value is matched against Card_Seq.
	/// </summary>
	public void RemoveCard(string cardGuid)
	{
		RemoveCard(ulong.Parse(cardGuid));
	}

	/// <summary>
	/// Removes at most one item, the first whose Card_Seq equals the given value, then repositions
	/// the grid and refreshes the counter even if nothing matched.
	/// </summary>
	public void RemoveCard(ulong cardGuid)
	{
		if (mGrid == null)
		{
			return;
		}

		for (int i = 0; i < mGrid.transform.childCount; ++i)
		{
			NUpdateCardInstInfo charCardGui = mGrid.transform.GetChild(i).GetComponent<NUpdateCardInstInfo>();
			if (charCardGui.Card_Inst != null && charCardGui.Card_Inst.Card_Seq == cardGuid)
			{
				// 연관 관계 끊고 Destory
				charCardGui.gameObject.transform.parent = null;
				Destroy(charCardGui.gameObject);
				break;
			}
		}

		// 그리드 재정렬
		RepositionGrid();

		UpdateHeroCounter();
	}

	/// <summary>
	/// Selects the first item whose card guid matches inst and leaves the other items as they are.
	/// </summary>
	public void SelectTargetCard(NCardInstance inst)
	{
		if (mGrid == null)
		{
			return;
		}

		for (int i = 0; i < mGrid.transform.childCount; ++i)
		{
			NUpdateCardInstInfo charCardGui = mGrid.transform.GetChild(i).GetComponent<NUpdateCardInstInfo>();
			if (charCardGui.Card_Inst != null && charCardGui.Card_Inst.CardGuid == inst.CardGuid)
			{
				charCardGui.SetSelected(true);
				break;
			}
		}
	}

	/// <summary>
	/// Counts from the full deck list rather than the grid, so hidden or filtered cards are
	/// included; for example, group 3 and grade 2 counts every grade 2 card in group 3.
	/// </summary>
	public int GetItemCount(int group, int grade)
	{
		int count = 0;
		List<NCardInstance> cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList();
		for (int i = 0; i < cards.Count; i++)
		{
			if (cards[i].m_CardData.m_CardGroup == group && cards[i].GetCardGrade() == grade) count++;
		}
		return count;
	}

	public void OnClick_OnpenHeroSellDlg()
	{
		// The dialog is pushed only when no sell dialog instance exists, so a second click cannot
		// open another one.
		if (NHeroManager.sm_Instance != null && m_HeroSellPrefab != null && NHeroSellInfoGui.sm_Instance == null)
			NHeroManager.sm_Instance.PushDialog(transform.parent.gameObject, m_HeroSellPrefab);
	}
	public void OnClick_OpenDecompositionDlg()
	{
	}

	/// <summary>
	/// The sell button is hidden first and shown again only when the session exists and the current
	/// stage is the hero stage.
	/// </summary>
	public void UpdateInvenoGui()
	{
		if (m_SellButton != null)
			m_SellButton.SetActive(false);

		if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Hero && m_SellButton != null)
		{
			m_SellButton.SetActive(true);
		}
	}

	/// <summary>
	/// Moves the select box onto the item whose guid matches the session's selected card. It
	/// returns true only when that item is found; a request to show the same guid as last time
	/// returns false with no change.
	/// </summary>
	public bool ShowSelectBox(bool bShow)
	{
		bool bResult = false;

		string selGuid = NSession.sm_Session.SelectCardGuid;
		if (string.IsNullOrEmpty(selGuid))
			selGuid = string.Empty;

		if (bShow == true && m_lastSelectGuid == selGuid)
		{
			return false;
		}


		// With no selected guid the box is left as it was; when a guid is set but no item matches,
		// the box is hidden.
		if (m_spSelectBox != null && selGuid.Length > 0)
		{
			for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
			{
				Transform childTrs = mGrid.transform.GetChild(idx);

				NUpdateCardInstInfo charCardGui = childTrs.GetComponent<NUpdateCardInstInfo>();
				if (charCardGui != null && charCardGui.Card_Inst != null && charCardGui.Card_Inst.m_CardData != null && charCardGui.Card_Inst.CardGuid == selGuid)		
				{
					m_spSelectBox.transform.position = charCardGui.gameObject.transform.position;
					m_lastSelectGuid = selGuid;
					bResult = true;
					break;
				}
			}
			if (bResult == false)
			{
				bShow = false;
			}

			if (m_spSelectBox)
				m_spSelectBox.SetActive(bShow);
		}

		return bResult;
	}

	/// <summary>
	/// Sets the title and hides the high/low toggle and sort popup; the current sort settings
	/// remain and are still used on the next rebuild.
	/// </summary>
	public void HideTopMenu(string titleString)
	{
		if (m_txTitle != null)
		{
			m_txTitle.text = titleString;
		}
		if (m_ToggleParent != null)
		{
			m_ToggleParent.gameObject.SetActive(false);
		}
		if (m_PopupSort != null)
		{
			m_PopupSort.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Flips the toggle, then starts a rebuild, which copies the new toggle value into m_IsLow.
	/// </summary>
	public void OnToggleHighLow()
	{
		if (m_ToggleHighLow != null)
		{
			m_ToggleHighLow.value = !m_ToggleHighLow.value;
		}
		UpdateGui();
	}

	/// <summary>
	/// Compares by the chosen sort's stat, then by initial grade, enhance, level and card index.
	/// With m_IsLow false the result is ascending: values 10 and 20 give -1, so 10 comes first;
	/// m_IsLow true reverses this. The Default sort has no case, so both values stay 0 and the
	/// tie-breakers decide the order. Pairs with missing data compare as equal.
	/// </summary>
	public int CardSort(NCardInstance c1, NCardInstance c2)
	{
		if (c1 == null || c1.m_CardData == null || c1.m_CardData.m_AbilityData == null || c2 == null || c2.m_CardData == null || c2.m_CardData.m_AbilityData == null)
		{
			return 0;
		}

		double value1 = 0f;
		double value2 = 0f;

		switch (m_SelectSort)
		{

			case GameSort.SortType.Elemental:
				value1 = (int)c1.m_CardData.m_Attribute;
				value2 = (int)c2.m_CardData.m_Attribute;
				break;
			case GameSort.SortType.Job:
				value1 = (int)c1.m_CardData.m_JobType;
				value2 = (int)c2.m_CardData.m_JobType;
				break;
			case GameSort.SortType.Attack:
				// Both shared players are rebuilt from the cards on every call, so the totals
				// include whatever BuildPlayerNoModel adds on top of the base data.
				if (m_ComparePlayerA != null && m_ComparePlayerB != null)
				{
					m_ComparePlayerA.BuildPlayerNoModel(c1);
					m_ComparePlayerB.BuildPlayerNoModel(c2);

					value1 = m_ComparePlayerA.m_Ability.GetTotalAdMax();
					value2 = m_ComparePlayerB.m_Ability.GetTotalAdMax();
				}
				else
				{
					value1 = (int)c1.m_CardData.m_AbilityData.m_InitAD;
					value2 = (int)c2.m_CardData.m_AbilityData.m_InitAD;
				}
				break;
			case GameSort.SortType.Magic:
				if (m_ComparePlayerA != null && m_ComparePlayerB != null)
				{
					m_ComparePlayerA.BuildPlayerNoModel(c1);
					m_ComparePlayerB.BuildPlayerNoModel(c2);

					value1 = m_ComparePlayerA.m_Ability.GetTotalApMax();
					value2 = m_ComparePlayerB.m_Ability.GetTotalApMax();
				}
				else
				{
					value1 = (int)c1.m_CardData.m_AbilityData.m_InitAP;
					value2 = (int)c2.m_CardData.m_AbilityData.m_InitAP;
				}
				break;
			case GameSort.SortType.Defence:
				if (m_ComparePlayerA != null && m_ComparePlayerB != null)
				{
					m_ComparePlayerA.BuildPlayerNoModel(c1);
					m_ComparePlayerB.BuildPlayerNoModel(c2);

					value1 = m_ComparePlayerA.m_Ability.GetTotalArmorMax();
					value2 = m_ComparePlayerB.m_Ability.GetTotalArmorMax();
				}
				else
				{
					value1 = (int)c1.m_CardData.m_AbilityData.m_InitArmor;
					value2 = (int)c2.m_CardData.m_AbilityData.m_InitArmor;
				}
				break;
			case GameSort.SortType.Regist:
				if (m_ComparePlayerA != null && m_ComparePlayerB != null)
				{
					m_ComparePlayerA.BuildPlayerNoModel(c1);
					m_ComparePlayerB.BuildPlayerNoModel(c2);

					value1 = m_ComparePlayerA.m_Ability.GetTotalResistMax();
					value2 = m_ComparePlayerB.m_Ability.GetTotalResistMax();
				}
				else
				{
					value1 = (int)c1.m_CardData.m_AbilityData.m_InitResist;
					value2 = (int)c2.m_CardData.m_AbilityData.m_InitResist;
				}
				break;
			case GameSort.SortType.Life:
				if (m_ComparePlayerA != null && m_ComparePlayerB != null)
				{
					m_ComparePlayerA.BuildPlayerNoModel(c1);
					m_ComparePlayerB.BuildPlayerNoModel(c2);

					value1 = m_ComparePlayerA.m_Ability.GetTotalLifeMax();
					value2 = m_ComparePlayerB.m_Ability.GetTotalLifeMax();
				}
				else
				{
					value1 = (int)c1.m_CardData.m_AbilityData.m_InitHP;
					value2 = (int)c2.m_CardData.m_AbilityData.m_InitHP;
				}
				break;
			case GameSort.SortType.Mana:
				if (m_ComparePlayerA != null && m_ComparePlayerB != null)
				{
					m_ComparePlayerA.BuildPlayerNoModel(c1);
					m_ComparePlayerB.BuildPlayerNoModel(c2);

					value1 = m_ComparePlayerA.m_Ability.GetTotalManaMax();
					value2 = m_ComparePlayerB.m_Ability.GetTotalManaMax();
				}
				else
				{
					value1 = (int)c1.m_CardData.m_AbilityData.m_InitMana;
					value2 = (int)c2.m_CardData.m_AbilityData.m_InitMana;
				}
				break;
			case GameSort.SortType.Critical:
				if (m_ComparePlayerA != null && m_ComparePlayerB != null)
				{
					m_ComparePlayerA.BuildPlayerNoModel(c1);
					m_ComparePlayerB.BuildPlayerNoModel(c2);

					value1 = m_ComparePlayerA.m_Ability.GetTotalFatalChanceMax();
					value2 = m_ComparePlayerB.m_Ability.GetTotalFatalChanceMax();
				}
				else
				{
					// Chance values are kept as floating point, while the other fallbacks are cast
					// to int.
					value1 = (float)c1.m_CardData.m_AbilityData.m_InitFatalChance;
					value2 = (float)c2.m_CardData.m_AbilityData.m_InitFatalChance;
				}
				break;
		}


		if (value1 > value2)
		{
			return m_IsLow ? -1 : 1;
		}
		else if (value1 < value2)
		{
			return m_IsLow ? 1 : -1;
		}

		// The tie-breakers use the same direction as the main value, so m_IsLow reverses the whole
		// order, not just the first key.
		if (c1.m_CardData.m_InitGrade > c2.m_CardData.m_InitGrade)
		{
			return m_IsLow ? -1 : 1;
		}
		else if (c1.m_CardData.m_InitGrade < c2.m_CardData.m_InitGrade)
		{
			return m_IsLow ? 1 : -1;
		}

		if (c1.GetCardEnhance() > c2.GetCardEnhance())
		{
			return m_IsLow ? -1 : 1;
		}
		else if (c1.GetCardEnhance() < c2.GetCardEnhance())
		{
			return m_IsLow ? 1 : -1;
		}

		if (c1.Level > c2.Level)
		{
			return m_IsLow ? -1 : 1;
		}
		else if (c1.Level < c2.Level)
		{
			return m_IsLow ? 1 : -1;
		}

		if (c1.m_CardData.m_CardIndex > c2.m_CardData.m_CardIndex)
		{
			return m_IsLow ? -1 : 1;
		}
		else if (c1.m_CardData.m_CardIndex < c2.m_CardData.m_CardIndex)
		{
			return m_IsLow ? 1 : -1;
		}

		return 0;
	}

	/// <summary>
	/// bGrades[i] selects cards of grade i + 1; for example {false, true, true} selects grades 2
	/// and 3. Each chosen grade scans the active grid items, skips master, locked, troop-assigned
	/// and sent cards, and passes each remaining card to the sell dialog. A card is marked selected
	/// only if the dialog accepts it. The sale starts once the scan ends.
	/// </summary>
	public void HeroGradeSelect(bool[] bGrades, bool bReinforceHero, bool bUseEnhantHero)
	{
		int heroGradeCount = bGrades.Length;
		for (int i = 0; i < heroGradeCount; ++i)
		{
			if (bGrades[i] == true)
			{
				// The grid is scanned once for each checked grade, and each pass keeps only cards
				// of its own grade.
				for (int idx = 0; idx < mGrid.transform.childCount; ++idx)
				{
					NUpdateCardInstInfo charCardGui = null;
					GameObject gObj = mGrid.transform.GetChild(idx).gameObject;
					if (gObj != null && gObj.activeSelf == true)
					{
						charCardGui = gObj.GetComponent<NUpdateCardInstInfo>();
					}

					if (charCardGui == null || charCardGui.Card_Inst == null)
						continue;

					// 마스터카드 체크
					if (NUserInstance.sm_Instance.IsMasterCard(charCardGui.Card_Inst.m_CardGuid) == true)
						continue;

					// 잠금 상태 카드
					if (charCardGui.Card_Inst.IsLock == true)
						continue;

					// 방어덱 
					if ((int)charCardGui.Card_Inst.GetTroopNo(TroopType.Troop_Base) > 0)
						continue;

					// PvP 공격덱
					if ((int)charCardGui.Card_Inst.GetTroopNo(TroopType.Troop_Pvp) > 0)
						continue;

					// 흉포 공략
					if ((int)charCardGui.Card_Inst.GetTroopNo(TroopType.Troop_Invade) > 0)
						continue;

					// 레이드
					if ((int)charCardGui.Card_Inst.GetTroopNo(TroopType.Troop_Raid) > 0)
						continue;

					// 망령의 신전
					if ((int)charCardGui.Card_Inst.GetTroopNo(TroopType.Troop_DeathTemple) > 0)
						continue;

					// 길마 모의전
					if ((int)charCardGui.Card_Inst.GetTroopNo(TroopType.Troop_RoadTrial) > 0)
						continue;

					// 길마 파견중인 진형
					if (charCardGui.Card_Inst.IsSendTroop)
						continue;

					// 길드 트레이닝 파견
					if (charCardGui.Card_Inst.IsSendTraining)
						continue;

					if (charCardGui.Card_Inst.GetCardGrade() == i + 1)
					{
						// When bReinforceHero is false, enhanced cards are skipped; when
						// bUseEnhantHero is false, cards with EnhanceAmp above 1 are skipped.
						if (bReinforceHero == false && charCardGui.Card_Inst.GetCardEnhance() > 0)
							continue;

						if (bUseEnhantHero == false && charCardGui.Card_Data.m_EnhanceAmp > 1f)
							continue;

						if (NHeroSellInfoGui.sm_Instance && NHeroSellInfoGui.sm_Instance.AddSellHeroInfo(charCardGui))
							charCardGui.SetSelected(true);
					}
				}
			}
		}
		// Runs even when no card was added, provided the sell dialog exists.
		if (NHeroSellInfoGui.sm_Instance)
			NHeroSellInfoGui.sm_Instance.OnClick_StartHeroSell();
	}
}
