/*
 * Fills a grid of NItemCombineObject rows for crafting, reusing inactive rows as a pool instead of
 * destroying them. One UpdateGui overload shows the materials of a single recipe. The other shows
 * recipes filtered by NItemInven's TryCombineGrade and ordered by SortData using
 * TryCombineAbility, with m_objNotice for empty input. The dialog shares
 * NItemInven.SelectCombineData with its opener: OnDestroy clears it unless OnClick_GotoItemMake
 * has turned off m_bReleseCD, so the selection survives the move to the item-make stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NItemCombineInfoDlg : NGuiBase
{
	public static NItemCombineInfoDlg sm_Instance = null;

	[SerializeField] public NItemCombineObject m_Object		= null;
	[SerializeField] public UIScrollView m_Scroll			= null;
	[SerializeField] public UIGrid m_Grid					= null;
	[SerializeField] public GameObject m_objNotice			= null;
	
	/// <summary>
	/// Decides whether OnDestroy clears NItemInven.SelectCombineData; only OnClick_GotoItemMake
	/// sets it to false.
	/// </summary>
	private bool m_bReleseCD = true;
	
	private	NItemData	m_ItemData = null;
	public NItemData ItemData
	{
		set
		{
			m_ItemData = value;
		}
		get
		{
			return m_ItemData;
		}
	}
	
	void Awake()
	{
		sm_Instance = this;
	}
	
	protected	override void Start ()
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
		
		if (NItemInven.sm_Instance != null && m_bReleseCD == true)
		{
			NItemInven.sm_Instance.SelectCombineData = null;
		}
	}
	
	public	void	UpdateGui(NItemCombineData.NItemCombineMaterialData[] matData, NItemType itemType, bool refresh)
	{
		// 일단 NGrid 하위 버튼은 모두 UnActive로 한다.
		NGuiBase.UnActiveChild(m_Grid);
		
		// matData를 Grid의 NItemCombineObject타입 오브젝트를 업데이트 한다.
		if (matData != null && m_Object != null)
		{
			// 업데이트를 시킨다.
			for (int i = 0; i < matData.Length; ++i)
			{
				// An inactive row is reused before a new copy of m_Object is added, so rows hidden
				// from an earlier call form the pool.
				GameObject child = NGuiBase.GetUnActiveChild<NItemCombineObject>(m_Grid.transform);
				if (child == null)
				{
					child = NGuiBase.AddChild(m_Grid.gameObject, m_Object.gameObject, false);
				}
				
				if (child == null)
					continue;
				
				child.SetActive(true);
				NItemCombineObject itemCombineObject = child.GetComponent<NItemCombineObject>();
                if (itemCombineObject != null)
                {
					itemCombineObject.UpdateGui(matData[i], refresh);
					// This overload also sets each row's decomposition button from the item type,
					// and leaves m_objNotice as it was.
					itemCombineObject.UpdateDecompositionButton(itemType);
                }		
			}
		}
		
		if (m_Grid != null)
			m_Grid.Reposition();

		// 스크롤 위치 초기화.
		if (m_Scroll != null)
			m_Scroll.ResetPosition();
	}
	public	void	UpdateGui(NItemCombineData[] datas, bool refresh)
	{
		bool bNotice = false;
		
		// 일단 NGrid 하위 버튼은 모두 UnActive로 한다.
		NGuiBase.UnActiveChild(m_Grid);
		
		// datas를 Grid의 NItemCombineObject타입 오브젝트를 업데이트 한다.
		if (datas != null)
		{
			// SortData reorders the caller's array in place before any rows are made.
			SortData(datas);
			// 업데이트를 시킨다.
			for (int i = 0; i < datas.Length; ++i)
			{
				NItemCombineData data = datas[i];
				
				bool combine_visible = false;
				if (data.m_ItemData != null)
				{
					// A recipe is shown only if its item's grade matches TryCombineGrade, or that
					// is All; entries without m_ItemData, or a grade value with no case, are
					// skipped.
					switch(NItemInven.sm_Instance.TryCombineGrade)
					{
					case NCombineGrade.Myth:
						if (data.m_ItemData.GetItemGrade() == NItemGradeName.Myth)
							combine_visible = true;
						break;
					case NCombineGrade.Legend:
						if (data.m_ItemData.GetItemGrade() == NItemGradeName.Legend)
							combine_visible = true;
						break;
					case NCombineGrade.Hero:
						if (data.m_ItemData.GetItemGrade() == NItemGradeName.Hero)
							combine_visible = true;
						break;
					case NCombineGrade.Rare:
						if (data.m_ItemData.GetItemGrade() == NItemGradeName.Rare)
							combine_visible = true;
						break;
					case NCombineGrade.All:
						combine_visible = true;
						break;
					}
				}
		
				if (combine_visible == false)
					continue;
				
				GameObject child = NGuiBase.GetUnActiveChild<NItemCombineObject>(m_Grid.transform);
				if (child == null)
				{
					child = NGuiBase.AddChild(m_Grid.gameObject, m_Object.gameObject, false);
				}
				
				if (child == null)
					continue;

				child.SetActive(true);
				NItemCombineObject itemCombineObject = child.GetComponent<NItemCombineObject>();
                if (itemCombineObject != null)
                {
					itemCombineObject.UpdateGui(data, refresh);
                }
			}
			// The notice depends only on datas being null or empty, not on how many rows passed
			// the grade filter.
			if (datas.Length == 0)
				bNotice = true;
		}
		else
			bNotice = true;
		
		if (m_objNotice)
			m_objNotice.SetActive(bNotice);
		
		if (m_Grid != null)
			m_Grid.Reposition();

		// 스크롤 위치 초기화.
		if (m_Scroll != null)
			m_Scroll.ResetPosition();
	}
	
	public NItemCombineObject FindItemCombineObject(int combineId)
	{
		// Checks every grid child, inactive pooled rows included, and returns the first whose
		// combine_data index matches, or null.
		for (int i = 0; i < m_Grid.transform.childCount; ++i)
		{
			NItemCombineObject item = m_Grid.transform.GetChild(i).GetComponent<NItemCombineObject>();
			if (item != null && item.combine_data != null && item.combine_data.m_ItemCombineIndex == combineId)
				return item;
		}
		return null;
	}
	
	/// <summary>
	/// 조합아이템을 정렬한다.
	/// </summary>
	/// <param name="datas">조합아이템 리스트.</param>
	public void SortData(NItemCombineData[] datas)
	{
		if (datas == null)
			return;
		
		// Array.Sort is not stable, so entries the comparison calls equal may end up in any order.
		System.Array.Sort(datas,
			delegate(NItemCombineData a, NItemCombineData b)
			{
				NItemData a1 = a.m_ItemData;
				NItemData b1 = b.m_ItemData;
				// Entries without item data sort after all others in every mode.
				if (a1 == null || b1 == null)
					return (a1 == null ? 1 : 0) - (b1 == null ? 1 : 0);
				// Grade mode puts higher m_ItemGrade first; the DevilCristal and HeroItem modes
				// put DBoxLottery or HBoxLottery items first, with higher grade first among them,
				// and treat two other items as equal.
				if (NItemInven.sm_Instance.TryCombineAbility == MakeItemSort.Grade)
				{
					if (a1.m_ItemGrade > b1.m_ItemGrade)
						return -1;
					else if (a1.m_ItemGrade < b1.m_ItemGrade)
						return 1;
				}
				else if (NItemInven.sm_Instance.TryCombineAbility == MakeItemSort.DevilCristal)
				{
					if (a1.m_ItemType == NItemType.DBoxLottery && b1.m_ItemType == NItemType.DBoxLottery)
					{
						if (a1.m_ItemGrade > b1.m_ItemGrade)
							return -1;
						else if (a1.m_ItemGrade < b1.m_ItemGrade)
							return 1;
					}
						
					if (a1.m_ItemType == NItemType.DBoxLottery && b1.m_ItemType != NItemType.DBoxLottery)
						return - 1;
					
					if (a1.m_ItemType != NItemType.DBoxLottery && b1.m_ItemType == NItemType.DBoxLottery)
						return 1;
				}
				else if (NItemInven.sm_Instance.TryCombineAbility == MakeItemSort.HeroItem)
				{
					if (a1.m_ItemType == NItemType.HBoxLottery && b1.m_ItemType == NItemType.HBoxLottery)
					{
						if (a1.m_ItemGrade > b1.m_ItemGrade)
							return -1;
						else if (a1.m_ItemGrade < b1.m_ItemGrade)
							return 1;
					}
						
					if (a1.m_ItemType == NItemType.HBoxLottery && b1.m_ItemType != NItemType.HBoxLottery)
						return - 1;
					
					if (a1.m_ItemType != NItemType.HBoxLottery && b1.m_ItemType == NItemType.HBoxLottery)
						return 1;
				}
				else if (a1 != null && b1 != null)
				{
					// Other modes sum m_BuffValue of the buffs matching the one mapped buff type,
					// critical chance included; a mode with no case sums 0 for both.
					List<NBuffType> lTemp = new List<NBuffType>();
					switch(NItemInven.sm_Instance.TryCombineAbility)
					{
					case MakeItemSort.Attack:	lTemp.Add(NBuffType.AD);			break;
					case MakeItemSort.Magic:	lTemp.Add(NBuffType.AP);			break;
					case MakeItemSort.Defence:	lTemp.Add(NBuffType.Armor);			break;
					case MakeItemSort.Regist:	lTemp.Add(NBuffType.Resist);		break;
					case MakeItemSort.Life:		lTemp.Add(NBuffType.Life);			break;
					case MakeItemSort.Mana:		lTemp.Add(NBuffType.Mana);			break;
					case MakeItemSort.Critical:	lTemp.Add(NBuffType.CriticalChance);	break;
					}
					
					float aAbitility = 0, bAbitility = 0;
					for (int i = 0; i < a1.m_BuffList.Count; ++i)
					{
						NBuffData buff = a1.m_BuffList[i];
						if (buff == null)
							continue;
						for (int j = 0; j < lTemp.Count; ++j)
						{
							if (buff.GetBuffType() == lTemp[j])
							{
								aAbitility += buff.m_BuffValue;
								break;
							}
						}
					}
					for (int i = 0; i < b1.m_BuffList.Count; ++i)
					{
						NBuffData buff = b1.m_BuffList[i];
						if (buff == null)
							continue;
						for (int j = 0; j < lTemp.Count; ++j)
						{
							if (buff.GetBuffType() == lTemp[j])
							{
								bAbitility += buff.m_BuffValue;
								break;
							}
						}
					}
					
					// Equal sums, zero included, fall back to higher grade first; otherwise the
					// higher sum wins, so AD 20 against AD 15 puts the first item ahead whatever
					// the grades.
					if (aAbitility == 0 && bAbitility == 0)
					{
						if (a1.m_ItemGrade > b1.m_ItemGrade)
							return - 1;
						else if (a1.m_ItemGrade < b1.m_ItemGrade)
							return 1;
					}
					else if (aAbitility == bAbitility)
					{
						if (a1.m_ItemGrade > b1.m_ItemGrade)
							return - 1;
						else if (a1.m_ItemGrade < b1.m_ItemGrade)
							return 1;
					}
					else
					{
						if (aAbitility > bAbitility)
							return - 1;
						else if (aAbitility < bAbitility)
							return 1;
					}
				}
				return 0;
			}
		);
	}
	
	public void OnClick_GotoItemMake()
	{
		if (m_ItemData != null)
		{
			// Picks the item-make page from the item type; other types keep the current
			// TryCombinePage.
			switch(m_ItemData.m_ItemType)
			{
			case NItemType.Weapon:							NItemInven.sm_Instance.TryCombinePage = NCombineCategory.Weapons;			break;
			case NItemType.Armor:case NItemType.Gloves: case NItemType.Shose:	NItemInven.sm_Instance.TryCombinePage = NCombineCategory.Armors;		break;
			case NItemType.Ring:	case NItemType.Necklace:						NItemInven.sm_Instance.TryCombinePage = NCombineCategory.Accessory;		break;
			}
			
			// Keeps SelectCombineData set past this dialog's OnDestroy so the item-make stage
			// still has it.
			m_bReleseCD	= false;
			
			if (NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.ChangeStage(NSceneStage.SceneStage_ItemBook, NSceneStage.SceneStage_ItemMake);
			}
		}
	}
}
