/*
 * Keeps the player's item instances in one list and answers lookups, counts and removals over
 * them, alongside the state for combining items into a recipe result. Awake must run first: it
 * sets the static instance and creates both lists that nearly every other method reads. The
 * combine flow goes through one shared selection of stack sequence numbers. Assigning
 * SelectCombineData fills it automatically, SelectMaterial and UnSelectMaterial adjust it,
 * CombineMaterialCount reports it to the screen, and CombineCheck validates it and hands it back
 * with the recipe index. UpdateItemCombinePossibleList rebuilds the list of makeable recipes,
 * which the category and notification queries then read.
 */
using UnityEngine;
using System.Collections.Generic;

public class NItemInven : MonoBehaviour {
  /// <summary>
  /// Start and Clear set this to true, and only the Dirty setter ever sets it back to false.
  /// </summary>
  protected bool m_Dirty = false;

  public bool Dirty {
    get { return m_Dirty; }
    set { m_Dirty = value; }
  }

  /// <summary>
  /// Combine-screen filter state, stored and returned unchanged. The page starts on weapons, and
  /// the other three start at their enum defaults.
  /// </summary>
  protected NCombineCategory		m_TryCombinePage = NCombineCategory.Weapons;
  protected NCombineFilter		m_TryCombineFilter;
  protected NCombineGrade			m_TryCombineGrade;
  protected MakeItemSort			m_TryCombineAbility;
  /// <summary>
  /// The recipe currently being combined. While it is null, the material selection methods return
  /// early and AutoSelectMaterial leaves the selection empty.
  /// </summary>
  protected NItemCombineData		m_SelectCombineData = null;

  public NCombineCategory TryCombinePage
  {
    get { return m_TryCombinePage; }
    set { m_TryCombinePage = value; }
  }

  public NCombineFilter TryCombineFilter
  {
    get { return m_TryCombineFilter; }
    set { m_TryCombineFilter = value; }
  }

  public NCombineGrade TryCombineGrade
  {
    get { return m_TryCombineGrade; }
    set { m_TryCombineGrade = value; }
  }

  public MakeItemSort TryCombineAbility
  {
    get { return m_TryCombineAbility; }
    set { m_TryCombineAbility = value; }
  }
 
  public NItemCombineData SelectCombineData
  {
    get { return m_SelectCombineData; }
    set
    {
      m_SelectCombineData = value;
      // Every assignment, even of the same recipe, throws away any manual picks and rebuilds the
      // selection from the current inventory.
      AutoSelectMaterial();
    }
  }

  /// <summary>
  /// Sequence numbers of the stacks chosen as combine materials. Each add is guarded by Contains,
  /// so a sequence number appears at most once.
  /// </summary>
  protected List<ulong> m_SelectCombineMaterial = new List<ulong>();

  public void ClearSelectCombineMaterial()
  {
    m_SelectCombineMaterial.Clear();
  }

  /// <summary>
  /// For each material the recipe lists, picks stacks of that item in inventory order until their
  /// counts cover the required amount. Locked, enhanced and amplified stacks are skipped.
  /// </summary>
  public void AutoSelectMaterial()
  {
    ClearSelectCombineMaterial();
    if(m_SelectCombineData == null || m_ItemMap == null)
      return;

    for (int i = 0; i < m_SelectCombineData.m_ItemCombineMaterialList.Count; i++)
    {
      NItemCombineData.NItemCombineMaterialData citer = m_SelectCombineData.m_ItemCombineMaterialList[i];
      if (citer == null || citer.m_MaterialItemData == null)
        continue;

      List<NItemInstance> _list = m_ItemMap.FindAll(delegate(NItemInstance s)          {
          return s.ItemIndex == citer.m_MaterialItemData.m_ItemIndex;
        }
      );
      // A material with no stacks in inventory is simply left out, so the selection can cover
      // fewer materials than the recipe needs.
      if (_list == null || _list.Count <= 0)
        continue;

      int _max = citer.m_MaterialItemCount;
      for (int j = 0; j < _list.Count; j++)
      {
        if (_max <= 0)
          break;

        NItemInstance _inst = _list[j];
        if (_inst == null)
          continue;

        if (_inst.IsLock || _inst.EnhancePoint > 0 || _inst.AmpPoint > 0)
          continue;

        // The loop stops once the remaining need reaches zero. For example, if 5 are needed and
        // the stacks hold 3 and 4, the need drops to 2 and then to -2, so both stacks are picked
        // and the selection holds 7.
        _max -= _inst.m_ItemCount;

        if (!m_SelectCombineMaterial.Contains(_inst.ItemSeq))
          m_SelectCombineMaterial.Add(_inst.ItemSeq);
      }
    }
  }

  public bool IsSelectMaterial(ulong seq)
  {
    return m_SelectCombineMaterial.Contains(seq);
  }

  /// <summary>
  /// Adds one stack by hand. It returns false when there is no recipe, the stack is already chosen,
  /// it is missing, its item is not a material of this recipe, or enough of that item is already
  /// selected.
  /// </summary>
  public bool SelectMaterial(ulong seq)
  {
    if (m_SelectCombineData == null || m_ItemMap == null || m_ItemMap.Count <= 0)
      return false;

    if (m_SelectCombineMaterial.Contains(seq))
      return false;

    NItemInstance _inst = m_ItemMap.Find(delegate(NItemInstance s) { return s.ItemSeq == seq; });
    if (_inst == null || _inst.ItemData == null)
      return false;
   
    // A count of zero or less means the recipe does not use this item.
    int _ncount = m_SelectCombineData.GetMaterialCount(_inst.ItemData.m_ItemIndex);
    if (_ncount <= 0)
      return false;

    // Sums the counts of the stacks already chosen that have the same item index. For example,
    // with 5 needed, picks holding 3 allow one more stack, while picks holding 5 refuse it. The
    // new stack can push the total past the need.
    int total = 0;
    for (int i = 0; i < m_SelectCombineMaterial.Count; i++)
    {
      NItemInstance I2 = m_ItemMap.Find(delegate(NItemInstance s) { return s.ItemSeq == m_SelectCombineMaterial[i]; });
      if (I2 == null || I2.ItemData == null)
        continue;

      if (I2.ItemData.m_ItemIndex != _inst.ItemData.m_ItemIndex)
        continue;

      total += I2.m_ItemCount;
    }

    if (total >= _ncount)
      return false;

    m_SelectCombineMaterial.Add(seq);

    return true;
  }

  public void UnSelectMaterial(ulong seq)
  {
    if (m_SelectCombineMaterial.Contains(seq))
      m_SelectCombineMaterial.Remove(seq);
  }

  /// <summary>
  /// Adds to the caller's select and total rather than overwriting them, so both must start at
  /// zero. Total counts every stack of the index, locked ones included. Select counts only the
  /// chosen stacks.
  /// </summary>
  public void CombineMaterialCount(int index, ref int select, ref int total)
  {
    if (m_ItemMap == null || m_ItemMap.Count <= 0)
      return;

    List<NItemInstance> _list = m_ItemMap.FindAll(delegate(NItemInstance s) { return s.ItemData.m_ItemIndex == index; });
    for (int i = 0; i < _list.Count; i++)
    {
      NItemInstance iter = _list[i];
      if (iter == null)
        continue;

      total += iter.m_ItemCount;
      if (m_SelectCombineMaterial.Contains(iter.ItemSeq))
        select += iter.m_ItemCount;
    }
  }

  /// <summary>
  /// Validates the combine in two stages. First the whole inventory is checked for the recipe's
  /// materials. Then the gold check runs on only the selected stacks. Each failure opens its own
  /// notice box. On success, index receives the recipe index and needGold is filled by the gold
  /// check.
  /// </summary>
  public bool CombineCheck(ref int index, ref List<ulong> mat_seq_list, ref int needGold)
  {
    if (m_SelectCombineData == null)
      return false;

    if (m_ItemMap == null || !m_SelectCombineData.CheckPossible_Material(m_ItemMap))
    {
      NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                   NUtil.Localize("Message_HeroEvo_NeedMaterialErr"));
      return false;
    }

    List<NItemInstance> _list_item = new List<NItemInstance>();
    for (int i = 0; i < m_SelectCombineMaterial.Count; i++)
    {
      // A selected sequence number that no longer matches any inventory item is dropped silently
      // here, but it stays in the selection.
      NItemInstance iter = m_ItemMap.Find(delegate(NItemInstance s) { return s.BaseInfo.item_seq == m_SelectCombineMaterial[i]; });
      if (iter != null)
        _list_item.Add(iter);
    }

    if (m_SelectCombineData.CheckPossible_Material_Gold(_list_item, ref needGold))
    {
      index = m_SelectCombineData.m_ItemCombineIndex;
      // The caller receives the selection list itself, not a copy, so later selection changes show
      // up in it.
      mat_seq_list = m_SelectCombineMaterial;

      return true;
    }

    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                 NUtil.Localize("Message_ItemForge_ChangeMaterial"));
    return false;
  }

  //----------------------------------------------------------
  //
  //  ItemInven
  //
  //----------------------------------------------------------

  public static NItemInven sm_Instance = null;
  /// <summary>
  /// Set in Awake and reset in OnDestroy, so this returns null before the component wakes and after
  /// it is destroyed.
  /// </summary>
  public static NItemInven Instance() { return sm_Instance; }

  [HideInInspector]
  public List<NItemInstance> m_ItemMap;

  /// <summary>
  /// The recipes currently makeable, each wrapped with its notification flags. Entries are appended
  /// in the order UpdateItemCombinePossibleList first finds them possible.
  /// </summary>
  protected List<NItemCombineNotify> m_ItemCombinePossibleList = null;
  public List<NItemCombineNotify> ItemCombinePossibleList
  {
    get { return m_ItemCombinePossibleList; }
  }

  public bool IsItemCombinePossible
  {
    get
    {
      return (m_ItemCombinePossibleList.Count > 0 ? true : false);
    }
  }

  /// <summary>
  /// True while at least one makeable recipe has not yet been flagged as announced in the lobby.
  /// </summary>
  public bool IsItemCombinePossibleLobbyNotify
  {
    get
    {
      foreach(NItemCombineNotify iter in m_ItemCombinePossibleList)
      {
        if (!iter.m_LobbyNotify)
          return true;
      }

      return false;
    }
  }

  /// <summary>
  /// Both flags start false when an entry is created, and nothing in this class sets them
  /// afterwards.
  /// </summary>
  public class NItemCombineNotify
  {
    public NItemCombineData m_ItemCombine;
    public bool m_LobbyNotify;
    public bool m_Notify;
  }

  void Awake()
	{
		sm_Instance = this;
    // Both lists are created here, so members that read them before Awake runs find them null.
    m_ItemMap = new List<NItemInstance>();
    m_ItemCombinePossibleList = new List<NItemCombineNotify>();
	}

  void Start()
  {
    m_Dirty = true;
  }

	void OnDestroy()
	{
		sm_Instance = null;
	}

  /// <summary>
  /// Empties the inventory and the material selection. The selected recipe and the makeable-recipe
  /// list are kept.
  /// </summary>
  public void Clear()
  {
    m_Dirty = true;
    m_ItemMap.Clear();

    ClearSelectCombineMaterial();
  }

  /// <summary>
  /// Instances are appended without any check for an existing entry with the same sequence number.
  /// </summary>
  public void AddItemInst(NItemInstance itemInst)
  {
    if (itemInst == null)
    {
      Debug.Log("AddItem::itemInst is null.");
      return;
    }

    m_ItemMap.Add(itemInst);
  }

  /// <summary>
  /// Removes the whole instance regardless of its count.
  /// </summary>
  public void RemoveItem(string itemGuid)
	{
		NItemInstance itemInst = null;
		if (FindItemInst(itemGuid, out itemInst))
		{
			RemoveItem(itemInst);
		}
	}

  public void RemoveItem(ulong itemGuid, int count)
  {
    NItemInstance itemInst = null;
    if (FindItemInst(itemGuid, out itemInst))
    {
      // Subtracts from the stack and removes it once it reaches zero or less. For example, a count
      // of 3 minus 5 gives -2, so the stack is removed.
      itemInst.m_ItemCount -= count;
      if (itemInst.m_ItemCount <= 0)
      {
        RemoveItem(itemInst);
      }
    }
  }

  public void RemoveItem(string itemGuid, int count)
  {
    NItemInstance itemInst = null;
    if (FindItemInst(itemGuid, out itemInst))
    {
      itemInst.m_ItemCount -= count;
      if (itemInst.m_ItemCount <= 0)
      {
        RemoveItem(itemInst);
      }
    }
  }

  public void RemoveItem(NItemInstance itemInst)
	{
    if (itemInst != null)
    {
      m_ItemMap.Remove(itemInst);
    }
	}

  /// <summary>
  /// Returns the oldest entry still in the makeable list, or null when there is none.
  /// </summary>
  public NItemCombineData GetFirstCombinePossibleData()
  {
    if (m_ItemCombinePossibleList == null || m_ItemCombinePossibleList.Count <= 0 ||
        m_ItemCombinePossibleList[0] == null || m_ItemCombinePossibleList[0].m_ItemCombine == null )
        return null;

    return m_ItemCombinePossibleList[0].m_ItemCombine;
  }

  /// <summary>
  /// Checks every recipe in the game data against the whole inventory. A recipe that turns makeable
  /// gets a new entry, and one that stops being makeable loses its entry.
  /// </summary>
  public void UpdateItemCombinePossibleList()
  {
    Dictionary<int, NItemCombineData> item_combine_map = NDataManager.sm_Instance.DATA_ITEMCOMBINE_MAP;
    Dictionary<ulong, int> material_map = new Dictionary<ulong, int>();
    foreach(KeyValuePair<int, NItemCombineData> kv in item_combine_map)
    {
      int needGold = 0;
      // The material map and gold value are reset for each recipe, and only the true or false
      // result of the check decides membership.
      material_map.Clear();
      bool possible = false;

      NItemCombineData _combineData = kv.Value;
      if (_combineData.CombineCheck_All_G(m_ItemMap, ref material_map, ref needGold))
        possible = true;

      if (possible)
      {
        // An existing entry is left untouched, so its notification flags survive repeated updates.
        NItemCombineNotify noti = m_ItemCombinePossibleList.Find(delegate(NItemCombineNotify s) { return s.m_ItemCombine == _combineData; });
        if (noti == null)
        {
          NItemCombineNotify notiN = new NItemCombineNotify();
          notiN.m_ItemCombine = _combineData;
          notiN.m_Notify = false;
          notiN.m_LobbyNotify = false;

          m_ItemCombinePossibleList.Add(notiN);
        }

        continue;
      }

      // Removing the entry means a recipe that becomes makeable again comes back with fresh, unset
      // flags.
      for(int i = 0; i < m_ItemCombinePossibleList.Count; i++)
      {
        NItemCombineNotify noti = m_ItemCombinePossibleList[i];
        if (noti.m_ItemCombine == _combineData)
        {
          m_ItemCombinePossibleList.Remove(noti);
          break;
        }
      }
    }
  }

  /// <summary>
  /// Reports whether any makeable recipe's result item falls in the given category. Weapons map to
  /// Weapons; armor, gloves and shoes to Armors; rings and necklaces to Accessory; both lottery
  /// boxes to Etc. Other item types never match, and the loop stops at the first hit.
  /// </summary>
  public bool IsPossibleItemCombineCategory(NCombineCategory combineCategory)
  {
    bool possible = false;

    for(int i = 0; i < m_ItemCombinePossibleList.Count; i++)
    {
      NItemCombineNotify noti = m_ItemCombinePossibleList[i];
      if (noti.m_ItemCombine == null || noti.m_ItemCombine.m_ItemData == null)
        continue;

      switch(noti.m_ItemCombine.m_ItemData.m_ItemType)
      {
        case NItemType.Weapon:
          possible = (combineCategory == NCombineCategory.Weapons);
          break;
        case NItemType.Armor:
        case NItemType.Gloves:
        case NItemType.Shose:
          possible = (combineCategory == NCombineCategory.Armors);
          break;
        case NItemType.Ring:
        case NItemType.Necklace:
          possible = (combineCategory == NCombineCategory.Accessory);
          break;
        case NItemType.HBoxLottery:
        case NItemType.DBoxLottery:
          possible = (combineCategory == NCombineCategory.Etc);
          break;
      }

      if (possible)
        break;
    }

    return possible;
  }

  /// <summary>
  /// Uses the same category mapping, but the result item's grade must also equal gradeName.
  /// </summary>
  public bool IsPossibleItemCombineCategory(NCombineCategory combineCategory, NItemGradeName gradeName)
  {
    bool possible = false;

    for (int i = 0; i < m_ItemCombinePossibleList.Count; i++)
    {
      NItemCombineNotify noti = m_ItemCombinePossibleList[i];
      if (noti.m_ItemCombine == null)
        continue;

      NItemData _item_data = noti.m_ItemCombine.m_ItemData;
      if (_item_data == null)
        continue;

      switch (_item_data.m_ItemType)
      {
        case NItemType.Weapon:
          possible = (combineCategory == NCombineCategory.Weapons && gradeName == _item_data.GetItemGrade());
          break;
        case NItemType.Armor:
        case NItemType.Gloves:
        case NItemType.Shose:
          possible = (combineCategory == NCombineCategory.Armors && gradeName == _item_data.GetItemGrade());
          break;
        case NItemType.Ring:
        case NItemType.Necklace:
          possible = (combineCategory == NCombineCategory.Accessory && gradeName == _item_data.GetItemGrade());
          break;
        case NItemType.HBoxLottery:
        case NItemType.DBoxLottery:
          possible = (combineCategory == NCombineCategory.Etc && gradeName == _item_data.GetItemGrade());
          break;
      }

      if (possible)
        break;
    }

    return possible;
  }

  /// <summary>
  /// Starts the session's full item-list coroutine on the session object. Nothing happens when
  /// there is no session.
  /// </summary>
  public void UpdateItemInven(MonoBehaviour monoObj, string methodName)
  {
    if (NSession.sm_Session)
    {
      NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemListAll());
    }
  }

  /// <summary>
  /// Sets an absolute count instead of subtracting, and removes the item when the new count is zero
  /// or less.
  /// </summary>
  public void UpdateItemCount(string itemGuid, int count)
  {
    NItemInstance itemInst = null;
    if (FindItemInst(itemGuid, out itemInst))
    {
      itemInst.m_ItemCount = count;
      if (itemInst.m_ItemCount <= 0)
      {  
        RemoveItem(itemInst);
      }
    }
  }

  /// <summary>
  /// Returns the found instance even when the subtraction removed it from the inventory, and null
  /// only when the sequence number is not found.
  /// </summary>
  public NItemInstance UpdateItemSubCount(string itemGuid, int count)
  {
    NItemInstance itemInst = null;
    if (FindItemInst(itemGuid, out itemInst))
    {
      itemInst.m_ItemCount -= count;
      if (itemInst.m_ItemCount <= 0)
      {
        RemoveItem(itemInst);
      }
    }

    return itemInst;
  }

  /// <summary>
  /// A countable item adds its stack count, and any other item adds one per instance. An enhance
  /// value above zero also skips instances enhanced below it.
  /// </summary>
  public int GetItemInstCount(int itemIndex, int enhance)
  {
    int count = 0;

    foreach (NItemInstance itemInst in m_ItemMap)
    {
      if (itemIndex == itemInst.m_ItemIndex)
      {
        if (enhance > 0 && itemInst.GetItemEnhance() < enhance)
          continue;
      }
      else
        continue;

      if (itemInst == null)
        continue;

      if (itemInst.ItemData.m_ItemUseType == NItemUseType.Count)
      {
        count += itemInst.m_ItemCount;
      }
      else
      {
        count++;
      }
    }

    return count;
  }

  /// <summary>
  /// Counts the same way as GetItemInstCount, but matches on the item data's material key instead
  /// of the item index.
  /// </summary>
  public int GetItemInstCountByMtrl(int materialKey, int enhance)
  {
    int count = 0;

    foreach (NItemInstance itemInst in m_ItemMap)
    {
      if (itemInst != null && itemInst.ItemData != null &&
        materialKey == itemInst.ItemData.m_MaterialKey)
      {
        if (enhance > 0 && itemInst.GetItemEnhance() < enhance)
          continue;
      }
      else
        continue;

      if (itemInst == null)
        continue;

      if (itemInst.ItemData.m_ItemUseType == NItemUseType.Count)
      {
        count += itemInst.m_ItemCount;
      }
      else
      {
        count++;
      }
    }

    return count;
  }

  /// <summary>
  /// Matches on item type. The default enhance of zero applies no enhancement filter.
  /// </summary>
  public int GetItemInstCountByType(NItemType itemType, int enhance = 0)
  {
    int count = 0;

    foreach (NItemInstance itemInst in m_ItemMap)
    {
      if (itemInst != null && itemInst.ItemData != null && itemInst.GetItemType() == itemType)
      {
        if (enhance > 0 && itemInst.GetItemEnhance() < enhance)
          continue;
      }
      else
        continue;

      if (itemInst == null)
        continue;

      if (itemInst.ItemData.m_ItemUseType == NItemUseType.Count)
      {
        count += itemInst.m_ItemCount;
      }
      else
      {
        count++;
      }
    }

    return count;
  }

	public bool FindItemInst(string guid, out NItemInstance itemInst)
	{
    itemInst = null;
    if (guid == null)
      return false;

		// ulong.Parse runs inside the predicate once per item checked. An unparsable guid
		// therefore throws only when the list is not empty.
		itemInst = m_ItemMap.Find(delegate(NItemInstance item) { return item.BaseInfo.item_seq == ulong.Parse(guid); });
		if (itemInst != null)
		{
			return true;
		}

		return false;
	}

	public bool FindItemInst(ulong guid, out NItemInstance itemInst)
	{
    itemInst = null;

    itemInst = m_ItemMap.Find(delegate(NItemInstance item) { return item.BaseInfo.item_seq == guid; });
		if (itemInst != null)
		{
			return true;
		}

		return false;
	}
  public NItemInstance FindItemInst(ulong guid)
  {
    return m_ItemMap.Find(delegate(NItemInstance item) { return item.BaseInfo.item_seq == guid; });
  }

  /// <summary>
  /// Unlike the bool-returning overload, a null guid reaches ulong.Parse here and throws, and so
  /// does a non-numeric one.
  /// </summary>
  public NItemInstance FindItemInst(string guid)
  {
    ulong seq = ulong.Parse(guid);
    return FindItemInst(seq);
  }

  /// <summary>
  /// Returns the first match in list order. Instances without item data are skipped.
  /// </summary>
  public NItemInstance FindItemInstByIndex(int index)
  {
    foreach (NItemInstance itemInst in m_ItemMap)
    {
      if (itemInst.ItemData == null)
        continue;

      if (itemInst.ItemData.m_ItemIndex == index)
      {
        return itemInst;
      }
    }

    return null;
  }

  /// <summary>
  /// Returns null rather than an empty list when nothing matches.
  /// </summary>
  public List<NItemInstance> FindItemInstListByIndex(int index)
  {
    List<NItemInstance> itemInstList = new List<NItemInstance>();

    foreach (NItemInstance itemInst in m_ItemMap)
    {
      if (itemInst.ItemData.m_ItemIndex == index)
      {
        itemInstList.Add(itemInst);
      }
    }

    if (itemInstList.Count > 0)
      return itemInstList;

    return null;
  }

  /// <summary>
  /// Finds the first stack of this countable item that is still below its per-stack maximum, so a
  /// new quantity can go into it.
  /// </summary>
  public NItemInstance FindCountItemInstByIndexNoMax(int index)
  {
    foreach (NItemInstance itemInst in m_ItemMap)
    {
      if (itemInst.ItemData == null || !itemInst.ItemData.IsCountItem())
        continue;

      if (itemInst.ItemData.m_ItemIndex == index &&  itemInst.m_ItemCount < itemInst.ItemData.m_ItemCountMax)
      {
        return itemInst;
      }
    }

    return null;
  }


  public NItemInstance FindItemInstByType(NItemType type)
  {
    foreach(NItemInstance itemInst in m_ItemMap)
    {
      if (itemInst.ItemData == null) continue;
      if (itemInst.ItemData.m_ItemType == type)
      {
        return itemInst;
      }
    }

    return null;
  }

	public NItemInstance FindItemByEquipGuid(string cardGuid, string itemGuid)
	{
    // Searches the equipment list of the card found by guid, not this inventory. Null is returned
    // when the card or its list is missing.
    NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);
		if (cardInst != null && cardInst.EquipList != null)
		{
			for (int i = 0; i < cardInst.EquipList.Count; i++)
			{
				if (cardInst.EquipList[i].m_ItemGuid == itemGuid)
				{
					return cardInst.EquipList[i];
				}
			}
		}

		return null;
	}

	public NItemInstance FindItemByEquipType(string cardGuid, NItemType type)
	{
    NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);
    if (cardInst != null && cardInst.EquipList != null)
		{
			for (int i = 0; i < cardInst.EquipList.Count; i++)
			{
				if (cardInst.EquipList[i].GetItemType() == type)
				{
					return cardInst.EquipList[i];
				}
			}
		}

		return null;
	}

  public NItemInstance FindItemByEquipSeq(string cardGuid, ulong itemSeq)
  {
    NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);
    if (cardInst != null && cardInst.EquipList != null)
    {
      for (int i = 0; i < cardInst.EquipList.Count; i++)
      {
        if (cardInst.EquipList[i].ItemSeq == itemSeq)
        {
          return cardInst.EquipList[i];
        }
      }
    }

    return null;
  }

  public bool UpdateCardEquip(NCardInstance cardInst)
  {
    return false;
  }

  /// <summary>
  /// For stackables this gives the number of new stacks that adding itemCount opens. Example: max
  /// 99, held 98, add 5 gives ceil(103/99)-ceil(98/99) = 2-1 = 1. Non-stackables and wealth items return
  /// itemCount unchanged.
  /// </summary>
  public long GetHaveItemCountByCountType(NItemInstance itemInst, long itemCount)
  {
    if (itemInst == null || !itemInst.IsCountItem())
    {
      return itemCount;
    }

    if (itemInst.IsWealthItem())
    {
      return itemCount;
    }

    // The total counted here is the quantity across all stacks of the item index, not the number
    // of stacks.
    long total = GetHaveItemCount(itemInst.GetItemIndex());
    long stackMax = itemInst.ItemData.m_ItemCountMax;
    long remain = (total + itemCount + stackMax - 1) / stackMax - ((total + stackMax - 1) / stackMax);

    return remain;
  }

  public int GetHaveItemCount(int itemIndex)
  {
    int itemCount = 0;
    List<NItemInstance> itemList = m_ItemMap;
    if (itemList == null) return 0;

    foreach (NItemInstance inst in itemList)
    {
      if (inst == null) continue;
      if (inst.ItemIndex != itemIndex) continue;
      itemCount += inst.m_ItemCount;
    }

    return itemCount;
  }

  /// <summary>
  /// Returns the number of instances held, not the sum of their quantities.
  /// </summary>
  public int GetItemTotalCount()
  {
    int itemCount = 0;
    if (m_ItemMap != null)
    {
      itemCount = m_ItemMap.Count;
    }

    return itemCount;
  }

  public int GetNetUseMaterialsCount(NItemType type)
  {
    NItemInstance itemInst = FindItemInstByType(type);
    if (itemInst != null)
    {
      return GetNetUseMaterialsCount(itemInst.m_ItemIndex);
    }

    return 0;
  }

  public int GetNetUseMaterialsCount(int itemIndex)
  {
    List<NItemInstance> itemList = m_ItemMap;
    if (itemList == null) return 0;

    int itemCount = 0;
    foreach (NItemInstance inst in itemList)
    {
      if (inst == null) continue;
      if (inst.ItemIndex != itemIndex) continue;
      itemCount += inst.m_ItemCount;
    }

    return itemCount;
  }

  public List<NetUseMaterial> GetNetUseMaterials(NItemType type, int materialCost)
  {
    // The lookup goes through the static instance rather than this object.
    NItemInstance itemInst = sm_Instance.FindItemInstByType(type);
    if (itemInst != null)
    {
      return GetNetUseMaterials(itemInst.m_ItemIndex, materialCost);
    }

    return null;
  }

  /// <summary>
  /// Builds the per-stack usage list for spending materialCost of one item. An empty list means no
  /// stacks match, and null means there is no item list.
  /// </summary>
  public List<NetUseMaterial> GetNetUseMaterials(int itemIndex, int materialCost)
  {
    List<NetUseMaterial> retList = new List<NetUseMaterial>();

    List<NItemInstance> itemList = m_ItemMap;
    if (itemList == null) return null;

    List<NItemInstance> findList = new List<NItemInstance>();
    foreach (NItemInstance inst in itemList)
    {
      if (inst == null) continue;
      if (inst.ItemIndex != itemIndex) continue;
      findList.Add(inst);
    }

    // Sorts stacks by count in ascending order, so the smallest stacks are used up first.
    findList.Sort(delegate(NItemInstance A, NItemInstance B)
    {
      if (A != null && B != null)
      {
        if (A.m_ItemCount > B.m_ItemCount)
          return 1;
        else if (A.m_ItemCount < B.m_ItemCount)
          return -1;
      }
      return 0;
    });
    int costCount = materialCost;
    foreach (NItemInstance inst in findList)
    {
      if (inst == null) continue;

      // For example, with a cost of 10 and stacks of 3, 5 and 8, it uses all 3, all 5, then 2 of
      // the 8. If the stacks together hold less than the cost, every stack is listed in full and
      // the total falls short.
      if (inst.m_ItemCount < costCount)
      {
        NetUseMaterial useM = new NetUseMaterial();
        useM.ItemSeq = inst.ItemSeq;
        useM.UseCount = (uint)inst.m_ItemCount;
        retList.Add(useM);

        costCount -= inst.m_ItemCount;
      }
      else
      {
        NetUseMaterial useM = new NetUseMaterial();
        useM.ItemSeq = inst.ItemSeq;
        useM.UseCount = (uint)costCount;
        retList.Add(useM);

        break;
      }
    }

    return retList;
  }

  public void ClearNewItem()
  {
    List<NItemInstance> itemList = m_ItemMap;
    if (itemList == null) return;

    foreach (NItemInstance inst in itemList)
    {
      if (inst != null)
       inst.newItem = false;
    }
  }

  /// <summary>
  /// Clears the new flag only on devil crystal instances.
  /// </summary>
  public void ClearNewDevilItem()
  {
    List<NItemInstance> itemList = m_ItemMap;
    if (itemList == null) return;

    foreach (NItemInstance inst in itemList)
    {
        if (inst != null && inst.IsDevilCrystal())
            inst.newItem = false;
    }
  }

  public bool IsNewItemInItemInven()
  {
    List<NItemInstance> itemList = m_ItemMap;
    if (itemList == null) return false;

    foreach (NItemInstance inst in itemList)
    {
      if (inst != null && inst.newItem)
        return true;
    }

    return false;
  }

  public bool IsNewItemByType(NItemType itemType)
  {
    List<NItemInstance> itemList = m_ItemMap;
    if (itemList == null) return false;

    foreach (NItemInstance inst in itemList)
    {
      if (inst != null)
      {
        if (inst.GetItemType() == itemType && inst.newItem)
        {
          return true;
        }
      }
    }

    return false;
  }

  /// <summary>
  /// True when a new item is found outside the equipment, devil crystal and enhancement material
  /// types.
  /// </summary>
  public bool IsNewItemCategoryEtc()
  {
    List<NItemInstance> itemList = m_ItemMap;
    if (itemList == null) return false;

    foreach (NItemInstance inst in itemList)
    {
      if (inst != null)
      {
        if (inst.GetItemType() == NItemType.Weapon ||
            inst.GetItemType() == NItemType.Armor ||
            inst.GetItemType() == NItemType.Gloves ||
            inst.GetItemType() == NItemType.Shose ||
            inst.GetItemType() == NItemType.Ring ||
            inst.GetItemType() == NItemType.Necklace ||
            inst.GetItemType() == NItemType.DevilCrystal ||
            inst.GetItemType() == NItemType.MaterialEnhance)
        {
          continue;
        }
        
        if (inst.newItem)
        {
          return true;
        }
      }
    }

    return false;
  }
}
