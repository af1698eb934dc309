/*
 * Shows a scrollable list of item-combine rows and keeps the selected recipe scrolled into view.
 * Two entry points fill the same UIGrid. One takes whole recipes, sorts them in place with
 * SortData and hides rows that fail the inventory's grade filter. The other takes one recipe's
 * materials and stretches each row to the scroll view's width. Both first deactivate every row,
 * then reuse inactive rows or clone m_Object, and end with Reposition and ResetPosition. UpdateCOC
 * runs after the recipe list is rebuilt and whenever the attached width resizer reports a change,
 * and it reads the selection from NItemInven.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NItemCombineListGui : NGuiBase
{
	/// <summary>
	/// Template row, cloned only when the grid has no inactive row left to reuse.
	/// </summary>
	public NItemCombineObject	m_Object = null;

	public UIScrollView m_Scroll = null;
	public UIGrid		m_Grid = null;

	/// <summary>
	/// Empty-state object, toggled only by the recipe overload; it shows when the given array is
	/// null or has no entries.
	/// </summary>
	public GameObject	m_objNotice = null;

	public NItemCombineListGui()
		: base()
	{

	}

	// Use this for initialization
	public void Awake()
	{
		// The resizer is optional; when present, each width change re-centers the selected row
		// through onChange.
		NResizeGridOnlyWidth resizeGrid = GetComponent<NResizeGridOnlyWidth>();
		if (resizeGrid != null) {
			resizeGrid.onChange = this.onChange;			
		}
	}
	
	public void onChange() {
		UpdateCOC();
	}

	public void UpdateGui(NItemCombineData.NItemCombineMaterialData[] matData, NItemType itemType, bool refresh)
	{
		// Deactivates every existing row so the loop below can hand them out again; rows not
		// reused stay inactive.
		NGuiBase.UnActiveChild(m_Grid);

        if ((matData != null) && (m_Object != null))
        {
            for (int i = 0; i < matData.Length; i++)
            {
                NItemCombineData.NItemCombineMaterialData data = matData[i];
                // Reusing an inactive row before cloning means rows are never destroyed here, so
                // the grid only grows to the longest list shown so far.
                GameObject obj = NGuiBase.GetUnActiveChild<NItemCombineObject>(m_Grid.transform);
                if (obj == null)
                {
					obj = NGuiBase.AddChild(m_Grid.gameObject, m_Object.gameObject, false);
                }

                // If neither reuse nor cloning gave a row, the entry is skipped and the list shows
                // fewer rows than entries.
                if (obj == null)
                {
                    continue;
                }

                obj.SetActive(true);
				
				NItemCombineObject uiObj = obj.GetComponent<NItemCombineObject>();
				if (uiObj != null)
				{
					// Anchors the row's left and right edges to the scroll view and applies them
					// once so the row takes the view's width, then clears the anchors so later
					// layout is no longer tied to them.
					UIRect rect = uiObj.GetComponent<UIRect>();
					rect.leftAnchor.target = this.m_Scroll.transform;
					rect.rightAnchor.target = this.m_Scroll.transform;
					
					rect.ResetAnchors();
					rect.UpdateAnchors();
					rect.SetAnchor((Transform)null);
					// A material that is itself a recipe fills its own nested list through the
					// row, so this can recurse; the parent's itemType picks the collect or
					// decomposition button on each material row.
					uiObj.UpdateGui( data, refresh );
					uiObj.UpdateDecompositionButton( itemType );
				}
            }
        }

		// Layout runs only after all rows are active, so hidden rows are left out, and then the
		// scroll snaps back to its start.
		if (m_Grid != null) {
			m_Grid.Reposition();
		}
		
		if (m_Scroll != null)
		{
			m_Scroll.ResetPosition();
		}
	}

    /// <summary>
    /// Fills the list with recipes, filtered by NItemInven.sm_Instance.TryCombineGrade, so that
    /// instance must exist before this is called.
    /// </summary>
    public void UpdateGui(NItemCombineData[] datas, bool refresh)
	{
		bool isEmpty = false;
		
		NGuiBase.UnActiveChild(m_Grid);

		if (m_Grid == null) {
			return;			
		}

		if (datas != null)
		{
            // Sorts the caller's array in place, so the caller also sees the new order.
            SortData(datas);

            for (int i = 0; i < datas.Length; i++)
			{
				NItemCombineData data   = datas[i];

                bool isBackAdd = false;

                // A recipe with no m_ItemData keeps isBackAdd false and is never shown. Rare
                // through Myth show only items of exactly that grade, and All shows every recipe
                // that has an item. A TryCombineGrade value without a case hides every row.
                if (data.m_ItemData != null)
                {
                    switch (NItemInven.sm_Instance.TryCombineGrade)
                    {
                        case NCombineGrade.Myth:
                            {
                                if (data.m_ItemData.GetItemGrade() == NItemGradeName.Myth)
                                {
                                    isBackAdd = true;
                                }
                            }
                            break;
                        case NCombineGrade.Legend:
                            {
                                if (data.m_ItemData.GetItemGrade() == NItemGradeName.Legend)
                                {
                                    isBackAdd = true;
                                }
                            }
                            break;
                        case NCombineGrade.Hero:
                            {
                                if (data.m_ItemData.GetItemGrade() == NItemGradeName.Hero)
                                {
                                    isBackAdd = true;
                                }
                            }
                            break;
                        case NCombineGrade.Rare:
                            {
                                if (data.m_ItemData.GetItemGrade() == NItemGradeName.Rare)
                                {
                                    isBackAdd = true;
                                }
                            }
                            break;
                        case NCombineGrade.All:
                            {
                                isBackAdd = true;
                            }
                            break;
                    }
                }

                if (isBackAdd == false)
                {
                    continue;                    
                }

				GameObject obj   = NGuiBase.GetUnActiveChild<NItemCombineObject>(m_Grid.transform);
				if (obj == null)
				{
					obj = NGuiBase.AddChild(m_Grid.gameObject, m_Object.gameObject, false);
				}
				
				if (obj == null)
				{
					continue;
				}
				
				obj.SetActive(true);
				
				NItemCombineObject uiObj = obj.GetComponent<NItemCombineObject>();
				if (uiObj != null)
				{
					uiObj.UpdateGui( data, refresh );
				}
				
			}
			
			// The notice depends on the array length, not on how many rows passed the grade
			// filter, so a non-empty array whose entries are all filtered out leaves the notice
			// hidden.
			if (datas.Length == 0)
			{
				isEmpty = true;
			}
		}
		else
		{
			isEmpty = true;
		}
		
		if (m_objNotice)
		{
			m_objNotice.SetActive(isEmpty);
		}

        m_Grid.Reposition();
		
		if (m_Scroll != null) {
			m_Scroll.ResetPosition();
		}
		
		// Runs after Reposition, so the selected row's position is final when the panel is moved
		// to it.
		UpdateCOC();
    }

	/// <summary>
	/// Moves the panel so the active row showing NItemInven's SelectCombineData sits at the panel
	/// origin. It does nothing when nothing is selected, the grid is missing or no active row
	/// matches.
	/// </summary>
	protected void UpdateCOC()
	{
		NItemCombineData cocData = null;
		if ( NItemInven.sm_Instance != null )
		{
			cocData = NItemInven.sm_Instance.SelectCombineData;
		}
		
		GameObject cocObj = null;

		if ( cocData != null && m_Grid != null )
		{
			for( int i = 0; i < m_Grid.transform.childCount; ++i )
			{
				GameObject itemCombineObj = m_Grid.transform.GetChild( i ).gameObject;
			
				NItemCombineObject child = null;
				if( itemCombineObj != null && itemCombineObj.activeSelf  )
				{
					child = itemCombineObj.GetComponent<NItemCombineObject>();
				}

				if ( child == null )
				{
					continue;
				}
			
				// Rows are matched with == on the combine data, unlike FindItemCombineObject,
				// which matches on m_ItemCombineIndex.
				if ( child.combine_data != NItemInven.sm_Instance.SelectCombineData )
				{
					continue;
				}
				
				cocObj = itemCombineObj;
				break;
			}
		}

		if( cocObj == null )
		{
			return;
		}

		if ( m_Scroll != null && m_Scroll.panel != null)
		{
			// The target is the row's panel-space position, negated. A row at panel-local (0,
			// -300) gives (0, 300), which moves the panel up 300 so the row lands on the origin;
			// axes that cannot scroll keep their current value.
			Vector3 vFinalForceCenter = -m_Scroll.panel.cachedTransform.InverseTransformPoint(cocObj.transform.position);
			
			if( !m_Scroll.canMoveHorizontally )
			{
				vFinalForceCenter.x = m_Scroll.panel.cachedTransform.localPosition.x;
			}
			
			if( !m_Scroll.canMoveVertically )
			{
				vFinalForceCenter.y = m_Scroll.panel.cachedTransform.localPosition.y;
			}
			
			Vector3 vBeforeForceCenter = m_Scroll.panel.cachedTransform.localPosition;
			m_Scroll.panel.cachedTransform.localPosition = vFinalForceCenter;
			
			// Shifts clipOffset by the opposite of the move so the clip window stays put on screen
			// while the content slides; in the example, clipOffset.y drops by 300.
			Vector3 vAddForceCenter = vFinalForceCenter - vBeforeForceCenter;
			Vector2 newClipOffset = m_Scroll.panel.clipOffset;
			newClipOffset.x -= vAddForceCenter.x;
			newClipOffset.y -= vAddForceCenter.y;
			m_Scroll.panel.clipOffset = newClipOffset;
			
			// Clamps instantly (first argument true) so a row centered near either end leaves no
			// empty space past the content.
			m_Scroll.RestrictWithinBounds( true, m_Scroll.canMoveHorizontally, m_Scroll.canMoveVertically );
		}
	}

    /// <summary>
    /// Returns the first child whose recipe index equals combineId, or null. It does not check
    /// activeSelf, so inactive pooled rows are searched too, and m_Grid must be set.
    /// </summary>
    public NItemCombineObject FindItemCombineObject(int combineId)
    {
		for( int i = 0; i < m_Grid.transform.childCount; ++i )
        {
			NItemCombineObject child = m_Grid.transform.GetChild( i ).GetComponent<NItemCombineObject>();
            if (child != null && child.combine_data != null && child.combine_data.m_ItemCombineIndex == combineId)
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// Orders recipes by the sort in NItemInven.TryCombineAbility; ties fall back to item type
    /// ascending. Entries with null m_ItemData sort last.
    /// </summary>
    public void SortData(NItemCombineData[] datas)
    {
        if (datas == null)
        {
            return;
        }

        // The comparer reads NItemInven.sm_Instance.TryCombineAbility on every comparison, so the
        // instance must exist and the mode must stay the same while the sort runs.
        Array.Sort(datas, delegate(NItemCombineData a, NItemCombineData b)
        {
            NItemData aData = a.m_ItemData;
            NItemData bData = b.m_ItemData;

            if (aData == null || bData == null)
            {
                if (aData == bData)
                {
                    return 0;
                }
                return (aData == null) ? 1 : -1;
            }

            // Grade mode puts the higher m_ItemGrade first; equal grades fall through to the
            // item-type order at the end.
            if (NItemInven.sm_Instance.TryCombineAbility == MakeItemSort.Grade)
            {
                if (aData.m_ItemGrade > bData.m_ItemGrade)
                {
                    return -1;
                }
                else if (aData.m_ItemGrade < bData.m_ItemGrade)
                {
                    return 1;
                }
            }
            else if (NItemInven.sm_Instance.TryCombineAbility == MakeItemSort.DevilCristal)
            {
                // DevilCristal mode puts DBoxLottery recipes before all others, with higher grade
                // first among them. Two recipes that are both not DBoxLottery go straight to the
                // item-type order.
                if (aData.m_ItemType == NItemType.DBoxLottery && bData.m_ItemType == NItemType.DBoxLottery)
                {
                    if (aData.m_ItemGrade > bData.m_ItemGrade)
                    {
                        return -1;
                    }
                    else if (aData.m_ItemGrade < bData.m_ItemGrade)
                    {
                        return 1;
                    }
                }

                if (aData.m_ItemType == NItemType.DBoxLottery && bData.m_ItemType != NItemType.DBoxLottery)
                {
                    return -1;
                }

                if (aData.m_ItemType != NItemType.DBoxLottery && bData.m_ItemType == NItemType.DBoxLottery)
                {
                    return 1;
                }
            }
            else if (NItemInven.sm_Instance.TryCombineAbility == MakeItemSort.HeroItem)
            {
                // HeroItem mode uses the same scheme with HBoxLottery in place of DBoxLottery.
                if (aData.m_ItemType == NItemType.HBoxLottery && bData.m_ItemType == NItemType.HBoxLottery)
                {
                    if (aData.m_ItemGrade > bData.m_ItemGrade)
                    {
                        return -1;
                    }
                    else if (aData.m_ItemGrade < bData.m_ItemGrade)
                    {
                        return 1;
                    }
                }

                if (aData.m_ItemType == NItemType.HBoxLottery && bData.m_ItemType != NItemType.HBoxLottery)
                {
                    return -1;
                }

                if (aData.m_ItemType != NItemType.HBoxLottery && bData.m_ItemType == NItemType.HBoxLottery)
                {
                    return 1;
                }
            }
            else
            {
                if (aData != null && bData != null)
                {
                    // Every other mode maps to one buff type. A mode with no case leaves the list
                    // empty, so both totals stay zero and grade decides.
                    List<NBuffType> m_SelectAbility = new List<NBuffType>();

                    switch (NItemInven.sm_Instance.TryCombineAbility)
                    {
                    case MakeItemSort.Attack:
                        m_SelectAbility.Add(NBuffType.AD);
                    break;
                
                    case MakeItemSort.Magic:
                        m_SelectAbility.Add(NBuffType.AP);
                    break;
                
                    case MakeItemSort.Defence:
                        m_SelectAbility.Add(NBuffType.Armor);
                    break;
                
                    case MakeItemSort.Regist:
                        m_SelectAbility.Add(NBuffType.Resist);
                        break;

                    case MakeItemSort.Life:
                        m_SelectAbility.Add(NBuffType.Life);
                        break;

                    case MakeItemSort.Mana:
                        m_SelectAbility.Add(NBuffType.Mana);
                        break;

                    case MakeItemSort.Critical:
                        m_SelectAbility.Add(NBuffType.CriticalChance);
                        break;
                    }

                    // Each item's score is the sum of m_BuffValue over its non-null buffs of the
                    // chosen type. With Attack, if a has AD 30 and AD 10 and b has AD 35, a scores
                    // 40 against 35 and comes first.
                    float aTotalValue = 0;
                    float bTotalValue = 0;

                    for (int i = 0; i < aData.m_BuffList.Count; ++i)
                    {
                        NBuffData tempdata = aData.m_BuffList[i];

                        if (tempdata == null)
                        {
                            continue;
                        }

                        for (int j = 0; j < m_SelectAbility.Count; ++j)
                        {
                            if (tempdata.GetBuffType() == m_SelectAbility[j])
                            {
                                aTotalValue += tempdata.m_BuffValue;
                                break;
                            }
                        }

                    }

                    for (int i = 0; i < bData.m_BuffList.Count; ++i)
                    {
                        NBuffData tempdata = bData.m_BuffList[i];

                        if (tempdata == null)
                        {
                            continue;
                        }

                        for (int j = 0; j < m_SelectAbility.Count; ++j)
                        {
                            if (tempdata.GetBuffType() == m_SelectAbility[j])
                            {
                                bTotalValue += tempdata.m_BuffValue;
                                break;
                            }
                        }
                    }

                    // The higher score goes first. Equal scores, zero or not, fall back to the
                    // higher grade, and only after that to item type.
                    if (aTotalValue == 0 && bTotalValue == 0)
                    {
                        if (aData.m_ItemGrade > bData.m_ItemGrade)
                        {
                            return -1;
                        }
                        else if (aData.m_ItemGrade < bData.m_ItemGrade)
                        {
                            return 1;
                        }
                    }
                    else if (aTotalValue == bTotalValue)
                    {
                        if (aData.m_ItemGrade > bData.m_ItemGrade)
                        {
                            return -1;
                        }
                        else if (aData.m_ItemGrade < bData.m_ItemGrade)
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        if (aTotalValue > bTotalValue)
                        {
                            return -1;
                        }
                        else if (aTotalValue < bTotalValue)
                        {
                            return 1;
                        }
                    }
                }
            }

            if (aData.m_ItemType < bData.m_ItemType)
            {
                return -1;
            }
            else if (aData.m_ItemType > bData.m_ItemType)
            {
                return 1;
            }

            return 0;
        });
    }
}
