/*
 * Builds and maintains a scrolling grid of inventory item cells. A rebuild reads the item list
 * from NItemInven, drops items that fail the type filter or any exclusion, and sorts new items and
 * old items separately with ItemSort. It then creates one NUpdateItemInfo cell per item through
 * the scroll-view base class. SetFilter fills the popup, and the popup value or m_SelectFilterType
 * decides which item types pass. Exclusions stay on the instance across rebuilds.
 * m_UpdateItemInfoList tracks the cells of the last rebuild, while the Find and Remove methods
 * scan the grid's children directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPanelItemInvenGui : NAddScrollViewItem
{
    /// <summary>
    /// Static, so the sort direction is shared by every instance. When true, ItemSort puts higher
    /// values first. UpdateGuiCo overwrites it from m_ToggleHighLow before each rebuild.
    /// </summary>
    [HideInInspector]
    public static bool m_IsLow = true;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so callers reaching the open inventory through it
    /// must check for null.
    /// </summary>
    public static NPanelItemInvenGui sm_Instance;

    public UILabel m_txItemCount;
    public UILabel m_txItemMaxCount;
    public GameObject m_EmptyObject;

    public UIToggle m_ToggleHighLow;


    // 필터
    public UIPopupList m_PopupFilter;


    [HideInInspector]
    int m_FilterItemEnhance = -1;               // 필터에서 걸려낼 에히스 레벨(디폴트는 -1로 무시)
    /// <summary>
    /// When the array is non-empty, only items whose ItemData.m_MaterialKey appears in it pass a
    /// rebuild. A null or empty array disables the check.
    /// </summary>
    int[] m_FilterMaterialKeyList;               // 보여주지 않을 material 종류
    /// <summary>
    /// When the list is non-empty, only items whose ItemIndex appears in it pass a rebuild. An
    /// empty list applies no check.
    /// </summary>
    private List<int> m_FilterItemIndex = new List<int>();  // 보여주지 않을 아이템 종류들
    /// <summary>
    /// Guid of the single item hidden from every rebuild; SetExceptItemGuid replaces it rather than
    /// adding to a set.
    /// </summary>
    private string m_ExceptItemGuid = string.Empty;
    private List<NItemType> m_ExceptItemType = new List<NItemType>();
    bool m_ExceptLock;

    [HideInInspector]
    private List<NUpdateItemInfo> m_UpdateItemInfoList = new List<NUpdateItemInfo>();

    /// <summary>
    /// Filter types offered by this panel, in the order given to SetFilter. An empty list lets
    /// every item type through.
    /// </summary>
    private List<GameSort.FilterType> m_FilterTypes = new List<GameSort.FilterType>();
    /// <summary>
    /// The chosen filter. All merges the item types of every entry in m_FilterTypes.
    /// </summary>
    private GameSort.FilterType m_SelectFilterType = GameSort.FilterType.All;
    public GameSort.FilterType SelectFilterType
    {
        get { return m_SelectFilterType; }
    }

    protected bool m_bFirstSort = true;

    private void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        m_bFirstSort = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Resets the choice to All before repopulating, so an earlier selection never carries over to
    /// a new filter list. Null leaves the list empty, which makes FilterItemType allow every type.
    /// </summary>
    public void SetFilter(GameSort.FilterType[] filter_list)
    {
        m_SelectFilterType = GameSort.FilterType.All;
        m_FilterTypes.Clear();

        if (filter_list != null)
            m_FilterTypes.AddRange(filter_list);

        SetPopupList();
    }

    public void SetPopupList()
    {
        if (m_PopupFilter == null)
            return;

        m_PopupFilter.Clear();

        // The popup is shown only when there is more than one filter to choose from.
        var active = m_FilterTypes.Count > 1;

        m_PopupFilter.gameObject.SetActive(active);

        if(active)
        {
            var defaultValue = string.Empty;

            for (int i = 0; i < m_FilterTypes.Count; i++)
            {
                var filter = GameSort.SortTool.GetFilterString(m_FilterTypes[i]);

                // Filter types without a display string get no popup entry, and a repeated string
                // is added once.
                if (string.IsNullOrEmpty(filter))
                    continue;
                if(!m_PopupFilter.items.Contains(filter))
                    m_PopupFilter.items.Add(filter);

                // The first usable string becomes the initial selection.
                if (string.IsNullOrEmpty(defaultValue))
                    defaultValue = filter;
            }

            // Set is called with notify true so NGUI's change listeners run for the new value.
            // Only the hidden-popup branch calls UpdateGui here itself.
            m_PopupFilter.Set(defaultValue, true);
        }
        else
        {
            UpdateGui();
        }

        // Scrolls the view back to its start after the contents change.
        ResetPosition();
    }

    /// <summary>
    /// Returns the item types a rebuild may show. When the popup is visible with a value, that
    /// value's position in the popup items is used as an index into m_FilterTypes and becomes
    /// m_SelectFilterType. Example: with filters {A, B} and the popup value at position 1, only B's
    /// item types are returned; with All, the types of both are merged.
    /// </summary>
    public List<NItemType> FilterItemType()
    {
        if(m_PopupFilter != null && m_PopupFilter.gameObject.activeSelf && !string.IsNullOrEmpty(m_PopupFilter.value))
        {
            var index = m_PopupFilter.items.IndexOf(m_PopupFilter.value);
            if (m_FilterTypes.Count > index)
                m_SelectFilterType = m_FilterTypes[index];
        }

        var filterItemList = new List<NItemType>();

        if(m_FilterTypes.Count > 0)
        {
            if (m_SelectFilterType == GameSort.FilterType.All)
            {
                for (int i = 0; i < m_FilterTypes.Count; i++)
                    GameSort.SortTool.ConvertFilterToItem(m_FilterTypes[i], ref filterItemList);
            }
            else
            {
                GameSort.SortTool.ConvertFilterToItem(m_SelectFilterType, ref filterItemList);
            }
        }
        else
        {
            // With no filter types configured, every NItemType from None up to but excluding Max
            // passes.
            for(var i = NItemType.None; i < NItemType.Max; ++i)
            {
                filterItemList.Add(i);
            }
        }

        return filterItemList;
    }

    /// <summary>
    /// UpdateGuiCo contains no yield return, so it runs to completion inside this StartCoroutine
    /// call.
    /// </summary>
    public void UpdateGui()
    {
        StartCoroutine(UpdateGuiCo());
    }

    IEnumerator UpdateGuiCo()
    {
        if (NDataManager.sm_Instance == null)
            yield break;

        if (m_ToggleHighLow != null)
        {
            // Copies the toggle into the shared sort direction before the rebuild sorts.
            m_IsLow = m_ToggleHighLow.value;
        }

        UpdateItemInven();
    }

    public void UpdateItemInven()
    {
        // A dirty inventory is refetched through the session instead of building from it. In that
        // case the grid is not rebuilt by this call.
        if (NItemInven.sm_Instance != null && NItemInven.sm_Instance.Dirty)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemListAll());
        }
        else
        {
            UpdateItemInvenGuiBySession();
        }
    }

    /// <summary>
    /// Full rebuild: hides existing cells, filters NItemInven.m_ItemMap, then lays out new items
    /// ahead of old ones, each group sorted by ItemSort.
    /// </summary>
    public void UpdateItemInvenGuiBySession()
    {
        // The tracking list is emptied first so it only ever holds cells from this rebuild.
        m_UpdateItemInfoList.Clear();

        UnActiveChild();

        List<NItemInstance> itemList = null;
        if (NSession.sm_Session && NItemInven.sm_Instance) 
        {
            itemList = NItemInven.sm_Instance.m_ItemMap;
        }
        
        // itemList0 == null 오류 발생하는거 처리
        if (itemList == null)
            return;

        var filterItemType = FilterItemType();

        List<NItemInstance> newItems = new List<NItemInstance>();
        List<NItemInstance> oldItems = new List<NItemInstance>();

        // Checks run in this order: type filter, excluded types, lock, excluded guid, index list,
        // material list, enhance level. An item failing any check is skipped.
        foreach (NItemInstance itemInst in itemList)
        {
            if (itemInst == null)
                continue;

            // An item already collected is skipped, so a repeated entry in the map yields one
            // cell.
            if (newItems.Contains(itemInst) || oldItems.Contains(itemInst))
                continue;

            if (!filterItemType.Contains(itemInst.GetItemType()))
                continue;

            if (m_ExceptItemType.Count > 0 && m_ExceptItemType.Contains(itemInst.GetItemType()))
                continue;

            if (m_ExceptLock && itemInst.IsLock)
                continue;

			if(itemInst.m_ItemGuid == m_ExceptItemGuid)
				continue;

            // Array.Find returns the matching value, or 0 when nothing matches, so an item is
            // skipped when its ItemIndex is absent from the list. Example: with list {101, 205},
            // ItemIndex 205 returns 205 and passes, while ItemIndex 300 returns 0 and is skipped.
            if (m_FilterItemIndex.Count > 0
                && System.Array.Find(m_FilterItemIndex.ToArray(), s => itemInst.ItemIndex == s) == 0)
                continue;

            // Same rule, applied to the item's material key.
            if (m_FilterMaterialKeyList != null && m_FilterMaterialKeyList.Length > 0 
                && System.Array.Find(m_FilterMaterialKeyList, s => itemInst.ItemData.m_MaterialKey == s) == 0)
                continue;

            // The value -1 disables this check; otherwise only items at exactly that enhance level
            // pass.
            if (m_FilterItemEnhance >= 0
                && itemInst.GetItemEnhance() != m_FilterItemEnhance)
                continue;

            // New items are collected separately so they are laid out ahead of the older ones.
            if (itemInst.newItem)
            {
                newItems.Add(itemInst);
            }
            else
            {
                oldItems.Add(itemInst);
            }
        }

        m_bFirstSort = false;

        // Each group is sorted on its own, so new items are never mixed in among older ones by
        // grade.
        if (newItems.Count > 1)
            newItems.Sort(ItemSort);

        if (oldItems.Count > 1)
            oldItems.Sort(ItemSort);

        AddItemGui(newItems);

        AddItemGui(oldItems);

        if (m_EmptyObject != null)
        {
            // The empty-state object appears only when neither group produced an item.
            m_EmptyObject.SetActive(newItems.Count <= 0 && !(oldItems.Count > 0));
        }

        // Layout and counter are refreshed once all cells exist.
        RepositionGrid();

		UpdateItemCounter(); 
    }

    /// <summary>
    /// Creates one cell per item, in list order, through the base class's AddItemSelf. It binds the
    /// instance and records the cell in m_UpdateItemInfoList. It also re-marks the cell as selected
    /// when the sell panel already has that ItemSeq selected, so the selection survives a rebuild.
    /// </summary>
    void AddItemGui(List<NItemInstance> items)
    {
        if (items == null || items.Count <= 0)
            return;

        for (int i = 0; i < items.Count; i++)
        {
            NItemInstance itemInst = items[i];
            if (itemInst == null)
                continue;

            GameObject newObj = AddItemSelf();

            if (newObj == null)
                continue;

            newObj.gameObject.SetActive(true);

            NUpdateItemInfo uii = newObj.GetComponent<NUpdateItemInfo>();
            if (uii != null)
            {
                uii.Item_Inst = itemInst;
                m_UpdateItemInfoList.Add(uii);

                if (itemInst != null && NItemSellInfoGui.sm_Instance != null)
                {
                    if (NItemSellInfoGui.sm_Instance.IsSelectedItem(itemInst.ItemSeq))
                        uii.SetSelected(true);
                }
            }
        }
    }

    /// <summary>
    /// Linear scan of the grid's children. Returns the first cell whose item data has the given
    /// m_ItemIndex, or null.
    /// </summary>
    public NUpdateItemInfo FindItemInfoToGrid(int key)
    {
        if (mGrid == null)
            return null;

        for (int i = 0; i < mGrid.transform.childCount; ++i)
        {
            Transform child = mGrid.transform.GetChild(i);
            NUpdateItemInfo item = child.GetComponent<NUpdateItemInfo>();

            if (item != null)
            {
                if (item.Item_Inst != null && item.Item_Inst.ItemData != null)
                {
                    if (item.Item_Inst.ItemData.m_ItemIndex == key)
                        return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first grid cell whose item's material key equals the argument, or null.
    /// </summary>
    public NUpdateItemInfo FindItemInfoByMaterial(int material)
    {
        if (mGrid == null)
            return null;

        for (int i = 0; i < mGrid.transform.childCount; ++i)
        {
            Transform child = mGrid.transform.GetChild(i);
            NUpdateItemInfo item = child.GetComponent<NUpdateItemInfo>();

            if (item != null)
            {
                if (item.Item_Inst != null)
                {
                    if (item.Item_Inst.ItemData.m_MaterialKey == material)
                        return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first grid cell whose item guid equals the argument, or null.
    /// </summary>
    public NUpdateItemInfo FindItemInfo(string itemGuid)
    {
        if (mGrid == null)
            return null;

        for (int i = 0; i < mGrid.transform.childCount; ++i)
        {
            Transform child = mGrid.transform.GetChild(i);
            var item = child.GetComponent<NUpdateItemInfo>();

            if (item != null)
            {
                if (item.Item_Inst != null)
                {
                    if (item.Item_Inst.m_ItemGuid == itemGuid)
                        return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Appends a single cell at the end of the grid without filtering or re-sorting. Unlike
    /// AddItemGui, it does not add the cell to m_UpdateItemInfoList.
    /// </summary>
    public void AddItemInstToGrid(NItemInstance itemInst)
    {
        if (itemInst == null)
            return;

        GameObject newObj = AddItemSelf();

        if (newObj != null)
        {
            NUpdateItemInfo uii = newObj.GetComponent<NUpdateItemInfo>();
            if (uii)
                uii.Item_Inst = itemInst;
        }

        ResetPosition();

        UpdateItemCounter();
    }

    public void RemoveItemInstToGrid(NItemInstance itemInst)
    {
        if (itemInst == null)
            return;

        if (mGrid == null)
            return;

        RemoveItemInstToGrid(itemInst.m_ItemGuid);

    }

    /// <summary>
    /// Removes only the first cell with this guid, then re-lays out the grid and updates the
    /// counter.
    /// </summary>
    public void RemoveItemInstToGrid(string guid)
    {
        if (mGrid == null)
            return;

        for (int i = 0; i < mGrid.transform.childCount; ++i)
        {
            Transform child = mGrid.transform.GetChild(i);
            NUpdateItemInfo item = child.GetComponent<NUpdateItemInfo>();

            if (item != null)
            {
                if (item.Item_Inst != null)
                {
                    if (item.Item_Inst.m_ItemGuid == guid)
                    {
                        item.Item_Inst = null;
                        // Detaching before Destroy takes the cell out of the grid at once. Destroy
                        // only takes effect at the end of the frame, so without this
                        // RepositionGrid below would still lay the cell out.
                        item.transform.parent = null;
                        Destroy(item.gameObject);

                        // Keeps the tracking list in step with the grid so grade selection does
                        // not reach a destroyed cell.
                        if (m_UpdateItemInfoList != null)
                        {
                            if (m_UpdateItemInfoList.Contains(item))
                                m_UpdateItemInfoList.Remove(item);
                        }
                        break;
                    }
                }
            }
        }

        RepositionGrid();

        UpdateItemCounter();
    }

    /// <summary>
    /// Applies one optional addition and one optional removal, then asks every remaining cell to
    /// refresh its display. It ends after a single frame yield.
    /// </summary>
    public IEnumerator ReflashItemInvenGuiCo(NItemInstance addItemInst, NItemInstance removeItemInst)
    {
        if (addItemInst != null)
        {
            AddItemInstToGrid(addItemInst);
        }

        if (removeItemInst != null)
        {
            RemoveItemInstToGrid(removeItemInst);
        }

        if (mGrid != null)
        {
            for (int i = 0; i < mGrid.transform.childCount; ++i)
            {
                Transform child = mGrid.transform.GetChild(i);
                var item = child.GetComponent<NUpdateItemInfo>();

                if (item != null)
                {
                    item.ReflashItem();
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Rebinds every tracked cell whose item has the same ItemSeq to the given instance. Cells
    /// created by AddItemInstToGrid are not tracked and are left as they are.
    /// </summary>
    public void UpdateItemInfo(NItemInstance inst)
    {
        if (m_UpdateItemInfoList != null)
        {
            foreach (var iter in m_UpdateItemInfoList)
            {
                if (iter.Item_Inst.ItemSeq == inst.ItemSeq)
                {
                    iter.Item_Inst = inst;
                }
            }
        }
    }

    /// <summary>
    /// Adds to the index list used by rebuilds; duplicates are ignored. The grid changes only on
    /// the next rebuild.
    /// </summary>
    public void AddFilterItemIndex(int index)
    {
        if (!m_FilterItemIndex.Contains(index))
        {
            m_FilterItemIndex.Add(index);
        }
    }

    /// <summary>
    /// Removes the item from the grid right away and hides it from later rebuilds. Null leaves the
    /// current exception unchanged.
    /// </summary>
    public void SetExceptItemGuid(NItemInstance removeItemInst)
    {
        if (removeItemInst != null)
        {
            m_ExceptItemGuid = removeItemInst.m_ItemGuid;
            RemoveItemInstToGrid(removeItemInst);
        }
    }

    /// <summary>
    /// When true, locked items are left out of later rebuilds.
    /// </summary>
    public void SetExceptLock(bool bLock)
    {
        m_ExceptLock = bLock;
    }

    /// <summary>
    /// Type exclusions only accumulate; this class offers no way to remove one.
    /// </summary>
    public void SetExceptItemType(NItemType eType)
    {
        if (!m_ExceptItemType.Contains(eType))
        {
            m_ExceptItemType.Add(eType);
        }
    }

    /// <summary>
    /// The count shown is the size of the whole inventory map, not the number of filtered cells.
    /// Example: 120 items in the map with 30 cells shown still displays 120, followed by "/" and
    /// item_inven_max_count.
    /// </summary>
    public void UpdateItemCounter()
    {
        int wpCount = 0;

        if (NItemInven.sm_Instance != null && NItemInven.sm_Instance.m_ItemMap != null)
            wpCount = NItemInven.sm_Instance.m_ItemMap.Count;

        if (m_txItemCount != null) 
        {
            m_txItemCount.text = wpCount.ToString();
        }

        if (m_txItemMaxCount != null) 
        {
            m_txItemMaxCount.text = string.Format("/{0}", NUserInstance.sm_Instance.BaseInfo.item_inven_max_count);
        }
    }

    /// <summary>
    /// Marks each cell selected when its item's guid appears in checkItems, and clears the mark
    /// otherwise. A null checkItems clears every mark it reaches.
    /// </summary>
    public void UpdateCheck(List<NItemInstance> checkItems)
    {
        if (mGrid == null)
            return;

        for (int i = 0; i < mGrid.transform.childCount; ++i)
        {
            Transform child = mGrid.transform.GetChild(i);

            NUpdateItemInfo item = child.GetComponent<NUpdateItemInfo>();

            if (item == null)
                return;

            bool bCheck = false;
            if (item.Item_Inst != null && checkItems != null)
            {
                for (int iCheck = 0; iCheck < checkItems.Count; iCheck++)
                {
                    if (checkItems[iCheck] == null)
                        continue;

                    if (string.Equals(item.Item_Inst.m_ItemGuid, checkItems[iCheck].m_ItemGuid))
                    {
                        bCheck = true;
                        break;
                    }
                }
            }

            item.SetSelected(bCheck);
        }
    }

    /// <summary>
    /// The enum's numeric value is used directly as the popup item position, so popup items are
    /// expected to follow enum order. An index past the end leaves the popup unchanged.
    /// </summary>
    public void OpenItemInven(GameSort.FilterType filterType)
    {
        m_SelectFilterType = filterType;

        // popup에 보여줄 아이템 index를 지정한다.
        var index = (int)m_SelectFilterType;

        if (m_PopupFilter != null && index < m_PopupFilter.items.Count)
            m_PopupFilter.value = m_PopupFilter.items[index];
    }

    /// <summary>
    /// Reapplies the stored filter choice to the popup, using the same enum-as-position rule.
    /// </summary>
    public void OnPopupUpdate()
	{
        var index = (int)m_SelectFilterType;
        if (m_PopupFilter != null && index < m_PopupFilter.items.Count)
            m_PopupFilter.value = m_PopupFilter.items[index];
    }

    /// <summary>
    /// Clears the selection mark on tracked cells only.
    /// </summary>
    public void ItemSelectUnLockAll()
    {
        if (m_UpdateItemInfoList != null)
        {
            for(int i=0; i<m_UpdateItemInfoList.Count; i++)
            {
                m_UpdateItemInfoList[i].SetSelected(false);
            }
        }
    }

    // 아이템 등급 선택
    public void ItemGradeSelect(bool[] bGrades, bool bReinforceItem)
    {
        // bGrades[i] selects items of grade i + 1. Example: {false, true, true} picks grades 2 and
        // 3 among tracked unlocked cells. Enhanced items are skipped unless bReinforceItem is
        // true.
        var gradeLength = bGrades.Length;
        var updateLength = m_UpdateItemInfoList.Count;
        for (int iGrade = 0; iGrade < gradeLength; iGrade++)
        {
            if (bGrades[iGrade])
            {
                for(int iUpdate=0; iUpdate<updateLength; iUpdate++)
                {
                    if(m_UpdateItemInfoList[iUpdate] == null || m_UpdateItemInfoList[iUpdate].Item_Data == null)
                        continue;

					// 판매하려는 장비가 장착중인 장비 인가?
					if(m_UpdateItemInfoList[iUpdate].Item_Inst!= null && m_UpdateItemInfoList[iUpdate].Item_Inst.IsLock)
						continue;

                    if (m_UpdateItemInfoList[iUpdate].Item_Data.m_ItemGrade == iGrade + 1)
                    {
                        if (!bReinforceItem && m_UpdateItemInfoList[iUpdate].Item_Inst.GetItemEnhance() > 0)
                            continue;

                        // The sell panel is tried first. The decomposition panel gets the item
                        // only when no sell panel exists or the sell panel refuses it.
                        if (NItemSellInfoGui.sm_Instance && NItemSellInfoGui.sm_Instance.AddSellItemInfo(m_UpdateItemInfoList[iUpdate], true))
                        {
                            m_UpdateItemInfoList[iUpdate].SetSelected(true);
                        }
                        else if (NItemDecompositionGui.sm_Instance && NItemDecompositionGui.sm_Instance.AddDecompositionItemInfo(m_UpdateItemInfoList[iUpdate], true))
                        {
                            m_UpdateItemInfoList[iUpdate].SetSelected(true);
                        }
                    }
                }
            }
        }

        // After selecting, the matching action starts at once. Selling takes precedence when both
        // panels are present.
        if (NItemSellInfoGui.sm_Instance)
        {
            NItemSellInfoGui.sm_Instance.OnClick_StartItemSell();
        }
        else if (NItemDecompositionGui.sm_Instance)
        {
            NItemDecompositionGui.sm_Instance.OnClick_StartItemDecomposition();
        }
    }

    /// <summary>
    /// Flips the toggle and rebuilds. The rebuild copies the new toggle value into m_IsLow before
    /// sorting.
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
    /// Comparison for List.Sort. The keys are grade, AmpPoint, AwakenCount, enhance level, then
    /// ItemIndex, and each key is consulted only when the one before ties. With m_IsLow true the
    /// larger value sorts first. Example: grades 5 and 3 return -1, so grade 5 comes first. Null
    /// items or null data compare as equal.
    /// </summary>
    public int ItemSort(NItemInstance i1, NItemInstance i2)
    {
        if (i1 == null || i1.ItemData == null || i2 == null || i2.ItemData == null)
            return 0;

        if (i1.ItemData.m_ItemGrade > i2.ItemData.m_ItemGrade)
            return m_IsLow ? -1 : 1;
        if (i1.ItemData.m_ItemGrade < i2.ItemData.m_ItemGrade)
            return m_IsLow ? 1 : -1;

        if (i1.AmpPoint > i2.AmpPoint)
            return m_IsLow ? -1 : 1;
        if (i1.AmpPoint < i2.AmpPoint)
            return m_IsLow ? 1 : -1;

        if (i1.AwakenCount > i2.AwakenCount)
            return m_IsLow ? -1 : 1;
        if (i1.AwakenCount < i2.AwakenCount)
            return m_IsLow ? 1 : -1;
        
        if (i1.GetItemEnhance() > i2.GetItemEnhance())
            return m_IsLow ? -1 : 1;
        if (i1.GetItemEnhance() < i2.GetItemEnhance())
            return m_IsLow ? 1 : -1;
        
        if (i1.ItemData.m_ItemIndex > i2.ItemData.m_ItemIndex)
            return m_IsLow ? -1 : 1;
        if (i1.ItemData.m_ItemIndex < i2.ItemData.m_ItemIndex)
            return m_IsLow ? 1 : -1;

        return 0;
    }
}
