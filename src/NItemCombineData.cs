/*
 * Describes one crafting recipe: a target item, costs and a list of material slots, each naming a
 * plain item or a sub-recipe index looked up through
 * NDataManager.sm_Instance.FindItemCombineDataMap. The check methods match slots against a list of
 * owned item instances. The _G variants first add the recipe's grade-based price to a caller's
 * running gold total. The recursive methods walk into sub-recipes with the same dictionaries and
 * totals, so consumption recorded for one slot or sub-recipe is seen by every later one. Entries
 * written before a false return stay in the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class NItemCombineData
{
    public int m_ItemCombineIndex;
    // Target
    public NItemData m_ItemData;
    /// <summary>
    /// Flat cost added by GetItemCombineProcessRecursive; GetGoldCost and the _G checks price by
    /// the target's grade instead.
    /// </summary>
    public int m_GoldCost;
    public int m_JewelCost;
    public int m_CoinCost;
    /// <summary>
    /// Each slot is satisfied either by owned items or, where m_MaterialCombineIndex is positive,
    /// by what a sub-recipe of that index needs.
    /// </summary>
    public List<NItemCombineMaterialData> m_ItemCombineMaterialList;

    // Combine
    public NItemCombineData()
    {
        // Created empty so the methods can iterate it before any slot is added.
        m_ItemCombineMaterialList = new List<NItemCombineMaterialData>();
    }

    /// <summary>
    /// Price comes from the target item's grade via NDataManager, not from m_GoldCost; without a
    /// target it is 0.
    /// </summary>
    public int GetGoldCost()
    {
        if (m_ItemData != null)
        {
            return NDataManager.GetPriceItemCombine(m_ItemData.m_ItemGrade);
        }
        return 0;
    }

    /// <summary>
    /// One slot of a recipe; m_OwnerData points back at the recipe holding it. A positive
    /// m_MaterialCombineIndex lets the slot be matched by m_MaterialKey or crafted from that
    /// sub-recipe, depending on the method.
    /// </summary>
    public class NItemCombineMaterialData
    {
        public NItemCombineData m_OwnerData;
        public NItemData m_MaterialItemData;
        public int m_MaterialItemCount;
        public int m_MaterialCombineIndex;
    }

    /// <summary>
    /// Sums the counts of every slot whose item index or positive sub-recipe index equals index;
    /// e.g. slots (item 101, x2) and (sub-recipe 101, x1) give 3 for index 101, and no match gives
    /// 0.
    /// </summary>
    public int GetMaterialCount(int index)
    {
        List<NItemCombineMaterialData> list_m = m_ItemCombineMaterialList.FindAll(s => (s.m_MaterialItemData != null && s.m_MaterialItemData.m_ItemIndex == index) || (s.m_MaterialCombineIndex > 0 && s.m_MaterialCombineIndex == index));
        if (list_m == null || list_m.Count <= 0) return 0;

        int count = 0;
        for (int i = 0; i < list_m.Count; i++)
        {
            if (list_m[i] == null) continue;
            count += list_m[i].m_MaterialItemCount;
        }
        return count;
    }

    // 재료가 충분한가?
    public bool CheckPossible_Material_Gold(List<NItemInstance> ItemMap, ref int needGold)
    {
        if (ItemMap == null || NDataManager.sm_Instance == null) return false;
        // The price is added before the material check, so needGold grows even when the result is
        // false; m_ItemData must be set here.
        needGold += NDataManager.GetPriceItemCombine(m_ItemData.m_ItemGrade);
        return CheckPossible_Material(ItemMap);
    }

    // 재료가 충분한가?
    public bool CheckPossible_Material(List<NItemInstance> ItemMap)
    {
        if (ItemMap == null || NDataManager.sm_Instance == null) return false;
        // Nothing is reserved between slots: two slots naming the same item each see its full
        // stock, unlike the methods that take mat_seq_cnt.
        foreach (NItemCombineMaterialData mtrlData in m_ItemCombineMaterialList)
        {
            if (mtrlData == null) continue;
            int mtrl_cnt = mtrlData.m_MaterialItemCount;
            // A sub-recipe slot (or one with no item) matches m_MaterialKey; a plain item slot
            // matches the exact item index.
            bool by_key = mtrlData.m_MaterialCombineIndex > 0 || mtrlData.m_MaterialItemData == null;
            int mat_index = by_key ? mtrlData.m_MaterialCombineIndex : mtrlData.m_MaterialItemData.m_ItemIndex;

            List<NItemInstance> list_item = ItemMap.FindAll(s => by_key ? s.ItemData.m_MaterialKey == mat_index : s.ItemData.m_ItemIndex == mat_index);
            if (list_item == null) return false;

            // Whole stacks are subtracted until the need is met, and it may go below zero, e.g.
            // need 5 with stacks 3 and 4 gives 5-3=2, then 2-4=-2, which still counts as enough
            // because only a positive remainder fails.
            foreach (NItemInstance item in list_item)
            {
                if (mtrl_cnt == 0)
                    break;

                mtrl_cnt -= item.m_ItemCount;
            }

            if (mtrl_cnt > 0)
                return false;
        }

        return true;
    }

    // 조합 가능한지 전수검색
    public bool CombineCheck_All_G(List<NItemInstance> ItemMap, ref Dictionary<ulong, int> mat_seq_cnt, ref int needGold)
    {
        // Greedy all-or-nothing search. mat_seq_cnt maps an instance's ItemSeq to how many of its
        // units are already claimed, and it is shared with sub-recipe calls so no unit is counted
        // twice.
        if (ItemMap == null || mat_seq_cnt == null || NDataManager.sm_Instance == null) return false;
        needGold += NDataManager.GetPriceItemCombine(m_ItemData.m_ItemGrade);
        foreach (NItemCombineMaterialData mtrlData in m_ItemCombineMaterialList)
        {
            if (mtrlData == null) continue;

            List<NItemInstance> list_item = null;
            // A slot with a sub-recipe index matches by m_MaterialKey, otherwise by exact item
            // index; a slot with neither only logs and leaves list_item null, so its full count
            // stays unmet.
            if (mtrlData.m_MaterialCombineIndex > 0)
            {
                list_item = ItemMap.FindAll(s => s.ItemData.m_MaterialKey == mtrlData.m_MaterialCombineIndex);
            }
            else if (mtrlData.m_MaterialItemData != null)
            {
                list_item = ItemMap.FindAll(s => s.ItemData.m_ItemIndex == mtrlData.m_MaterialItemData.m_ItemIndex);
            }
            else
                UnityEngine.Debug.LogError("ItemCombineMaterialList Error");

            int mtrl_cnt = mtrlData.m_MaterialItemCount;
            if (list_item != null)
            {
                foreach (NItemInstance item in list_item)
                {
                    if (mtrl_cnt == 0)
                        break;

                    if (!mat_seq_cnt.ContainsKey(item.ItemSeq))
                        mat_seq_cnt.Add(item.ItemSeq, 0);

                    // A fully claimed instance is passed over.
                    if (mat_seq_cnt[item.ItemSeq] == item.m_ItemCount)
                        continue;

                    // Claims come from the unclaimed remainder, e.g. need 3 from a stack of 5 with
                    // 4 claimed: remain 1, so the stack is marked 5 and need drops to 2; a next
                    // stack of 10 with none claimed then takes 2 and need becomes 0.
                    int remain_cnt = item.m_ItemCount - mat_seq_cnt[item.ItemSeq];
                    if (remain_cnt >= mtrl_cnt)
                    {
                        mat_seq_cnt[item.ItemSeq] += mtrl_cnt;
                        mtrl_cnt = 0;
                    }
                    else
                    {
                        mat_seq_cnt[item.ItemSeq] = item.m_ItemCount;
                        mtrl_cnt -= remain_cnt;
                    }
                }
            }

            // 재료 모자르다!
            if (mtrl_cnt == 0)
                continue;

            // 재료로 파츠 조합이 가능한가?
            if (mtrlData.m_MaterialCombineIndex <= 0) return false;
            // A shortfall is covered only by crafting the sub-recipe from what is still unclaimed;
            // that call adds its own price to needGold and claims its units in the same
            // dictionary.
            NItemCombineData sub_combineData = NDataManager.sm_Instance.FindItemCombineDataMap(mtrlData.m_MaterialCombineIndex);
            if (sub_combineData == null) return false;
            // 모자라면 바로 짜른다
            if (!sub_combineData.CombineCheck_All_G(ItemMap, ref mat_seq_cnt, ref needGold))
                return false;
        }
        return true;
    }

    // 조합 가능한지 전수검색
    public bool CombineCheck_I_G(List<NItemInstance> ItemMap, ref Dictionary<ulong, int> mat_seq_cnt, ref int needGold, bool bException = false)
    {
        if (ItemMap == null || mat_seq_cnt == null || NDataManager.sm_Instance == null) return false;
        // Adds the grade price, then runs the flat check, which never looks at sub-recipes.
        needGold += NDataManager.GetPriceItemCombine(m_ItemData.m_ItemGrade);
        return CombineCheck_I(ItemMap, ref mat_seq_cnt, bException);
    }

    // 조합 가능한지 전수검색
    public bool CombineCheck_I(List<NItemInstance> ItemMap, ref Dictionary<ulong, int> mat_seq_cnt, bool bException = false)
    {
        // Unlike CombineCheck_All_G, an empty ItemMap fails at once, sub-recipes are never
        // consulted, and a short slot only clears isOk, so later slots still record their claims
        // in mat_seq_cnt.
        if (ItemMap == null || ItemMap.Count == 0 || mat_seq_cnt == null || NDataManager.sm_Instance == null) return false;
        bool isOk = true;
        foreach (NItemCombineMaterialData mtrlData in m_ItemCombineMaterialList)
        {
            if (mtrlData == null) continue;

            List<NItemInstance> list_item = null;
            if (mtrlData.m_MaterialCombineIndex > 0)
            {
                list_item = ItemMap.FindAll(s => s.ItemData.m_MaterialKey == mtrlData.m_MaterialCombineIndex);
            }
            else if (mtrlData.m_MaterialItemData != null)
            {
                list_item = ItemMap.FindAll(s => s.ItemData.m_ItemIndex == mtrlData.m_MaterialItemData.m_ItemIndex);
            }
            else
                UnityEngine.Debug.LogError("ItemCombineMaterialList Error");

            int mtrl_cnt = mtrlData.m_MaterialItemCount;
            // A slot with neither index logs above and leaves list_item null, so it never clears
            // isOk.
            if (list_item != null)
            {
                foreach (NItemInstance item in list_item)
                {
                    if (mtrl_cnt == 0)
                        break;

                    // With bException, locked, enhanced and period-flagged instances are passed
                    // over and never enter mat_seq_cnt.
                    if (bException == true)
                    {
                        if (item.IsLock == true)
                            continue;

                        if (item.GetItemEnhance() > 0)
                            continue;

                        if (item.GetPeriodCheck() == true)
                            continue;
                    }

                    if (!mat_seq_cnt.ContainsKey(item.ItemSeq))
                        mat_seq_cnt.Add(item.ItemSeq, 0);

                    // Fully claimed instances need no skip here: their remainder is 0, so the else
                    // branch rewrites the same count and subtracts nothing.
                    int remain_cnt = item.m_ItemCount - mat_seq_cnt[item.ItemSeq];
                    if (remain_cnt >= mtrl_cnt)
                    {
                        // This adds to any count an earlier slot reserved on the same sequence.
                        mat_seq_cnt[item.ItemSeq] += mtrl_cnt;
                        mtrl_cnt = 0;
                    }
                    else
                    {
                        mat_seq_cnt[item.ItemSeq] = item.m_ItemCount;
                        mtrl_cnt -= remain_cnt;
                    }
                }

                // 재료 모자르다!
                if (mtrl_cnt != 0)
                    isOk = false;
            }
        }

        return isOk;
    }

    /// <summary>
    /// Reports whether at least one plain-item slot has any owned match, ignoring counts and slots
    /// that only name a sub-recipe. If exactly one slot matched and any of its matches has an
    /// instance m_ItemIndex from 5000 to 5045, the result is false; two matched slots return true
    /// even then.
    /// </summary>
    public bool CombinePossesion(List<NItemInstance> ItemMap, ref Dictionary<ulong, int> mat_seq_cnt)
    {
        if (ItemMap == null || mat_seq_cnt == null || NDataManager.sm_Instance == null) return false;
        bool bIsException = false;
        int iIngredientCount = 0;

        foreach (NItemCombineMaterialData mtrlData in m_ItemCombineMaterialList)
        {
            if (mtrlData == null) continue;

            List<NItemInstance> list_item = null;

            if (mtrlData.m_MaterialItemData != null)
            {
                list_item = ItemMap.FindAll(s => s.ItemData.m_ItemIndex == mtrlData.m_MaterialItemData.m_ItemIndex);
            }
            if (list_item != null && list_item.Count > 0)
            {
                iIngredientCount++;
                for (int i = 0; i < list_item.Count; ++i)
                {
                    if (list_item[i].m_ItemIndex >= 5000 && list_item[i].m_ItemIndex <= 5045)
                        bIsException = true;
                }
            }
        }
        if (iIngredientCount == 1 && bIsException)
            return false;
        if (iIngredientCount > 0)
            return true;
        else
            return false;
    }

    /// <summary>
    /// items maps item index to owned count and is consumed in place, shared with nested calls; it
    /// must not be null. The result is this recipe's grade price plus the prices of sub-recipes
    /// needed for slots that stock does not cover.
    /// </summary>
    public int GetItemCombineNeedGoldRecursive(Dictionary<int, int> items)
    {
        int goldCost = GetGoldCost();

        foreach (var item in m_ItemCombineMaterialList)
        {
            if (item == null) continue;
            // ignore count item
            if (item.m_MaterialItemData == null)
                continue;

            bool hasItem = false;
            // A slot is covered only if stock is at least its count; a smaller stock is left
            // untouched. E.g. items {101:3} with two slots of 101 x2: the first leaves {101:1},
            // the second sees 1<2 and falls to its sub-recipe if it has one.
            if (items.ContainsKey(item.m_MaterialItemData.m_ItemIndex))
            {
                if (items[item.m_MaterialItemData.m_ItemIndex] > item.m_MaterialItemCount)
                {
                    items[item.m_MaterialItemData.m_ItemIndex] -= item.m_MaterialItemCount;
                    hasItem = true;
                }
                else if (items[item.m_MaterialItemData.m_ItemIndex] == item.m_MaterialItemCount)
                {
                    items.Remove(item.m_MaterialItemData.m_ItemIndex);
                    hasItem = true;
                }
            }

            // Slots without stock and without a sub-recipe add nothing; a sub-recipe whose data is
            // missing is logged and skipped.
            if (hasItem || item.m_MaterialCombineIndex <= 0)
                continue;

            NItemCombineData materialCombineData = NDataManager.sm_Instance.FindItemCombineDataMap(item.m_MaterialCombineIndex);
            if (materialCombineData == null)
            {
                Debug.LogError(string.Format("Can not find NItemCombineData, index = {0}", item.m_MaterialCombineIndex));
                continue;
            }
            goldCost += materialCombineData.GetItemCombineNeedGoldRecursive(items);
        }

        return goldCost;
    }

    /// <summary>
    /// material_count maps an instance's m_ItemGuid to the units claimed from it, shared with
    /// nested calls. Unlike GetGoldCost, this adds the flat m_GoldCost of each recipe visited.
    /// </summary>
    public bool GetItemCombineProcessRecursive(Dictionary<string, int> material_count, List<NItemInstance> ItemMap, ref int needGold)
    {
        if (ItemMap == null || material_count == null || NDataManager.sm_Instance == null) return false;
        needGold += m_GoldCost;
        foreach (NItemCombineData.NItemCombineMaterialData mat in m_ItemCombineMaterialList)
        {
            if (mat == null) continue;
            // ignore count item
            if (mat.m_MaterialItemData == null)
                continue;

            bool hasItem = false;
            // The first matching instance it can use is taken and the search stops, so one slot is
            // never spread over several stacks.
            foreach (NItemInstance instance in ItemMap)
            {
                if (instance == null) continue;
                if (instance.ItemData == null) continue;
                if (instance.ItemData.m_ItemIndex != mat.m_MaterialItemData.m_ItemIndex) continue;

                bool seq_add = material_count.ContainsKey(instance.m_ItemGuid);
                // 아이템 중첩이 불가능 한 아이템이라면 이미 소모한 것으로 표시한다
                if (seq_add == true && instance.ItemData.m_ItemUseType != NItemUseType.Count)
                    continue;
                if (seq_add == false)
                    material_count.Add(instance.m_ItemGuid, 0);

                // Each slot adds its count to the chosen instance's tally; a stackable instance
                // ends the whole check once its tally passes its stack size, e.g. a stack of 5
                // with two slots of 3 reaches 6 and returns false without trying other stacks or
                // sub-recipes. A non-stackable instance's tally is not compared to its count.
                material_count[instance.m_ItemGuid] += mat.m_MaterialItemCount;

                if (instance.ItemData.m_ItemUseType == NItemUseType.Count && instance.m_ItemCount < material_count[instance.m_ItemGuid])
                    return false;

                hasItem = true;
                break;
            }

            if (hasItem) continue;

            // Without a usable instance the slot needs a sub-recipe; if that recipe's data is
            // missing, the slot is logged and passed as met.
            if (mat.m_MaterialCombineIndex <= 0)
                return false;

            NItemCombineData materialCombineData = NDataManager.sm_Instance.FindItemCombineDataMap(mat.m_MaterialCombineIndex);
            if (materialCombineData == null)
            {
                Debug.LogError(string.Format("Can not find NItemCombineData, index = {0}", mat.m_MaterialCombineIndex));
                continue;
            }

            if (materialCombineData.GetItemCombineProcessRecursive(material_count, ItemMap, ref needGold) == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Flattens the recipe tree into base item indices, each repeated by its slot count.
    /// </summary>
    public List<int> GetMaterialItemIndexList()
    {
        var result = new List<int>();
        GetMaterialItemIndexListRecursive(this, result);
        return result;
    }

    private void GetMaterialItemIndexListRecursive(NItemCombineData combineData, List<int> itemIdxs)
    {
        if (combineData == null) return;
        foreach (var item in combineData.m_ItemCombineMaterialList)
        {
            // recycle to find material's material
            if (item.m_MaterialCombineIndex > 0)
            {
                // A sub-recipe slot is expanded once regardless of its own count and never adds
                // its own item index; e.g. a slot (sub-recipe 7, x2) where recipe 7 needs item 101
                // x3 adds 101 three times, not six. Without NDataManager or the recipe, the slot
                // adds nothing.
                NItemCombineData subCombineData = null;
                if (NDataManager.sm_Instance)
                {
                    subCombineData = NDataManager.sm_Instance.FindItemCombineDataMap(item.m_MaterialCombineIndex);
                }
                if (subCombineData != null)
                {
                    GetMaterialItemIndexListRecursive(subCombineData, itemIdxs);
                }
            }
            else if (item.m_MaterialItemData != null)
            {
                for (int i = 0; i < item.m_MaterialItemCount; ++i)
                {
                    itemIdxs.Add(item.m_MaterialItemData.m_ItemIndex);
                }
            }
        }
    }
}
