/*
 * Root GUI of the item book scene. Category toggles choose which item type the list shows and
 * which sort options its popup offers, and a combine button starts an item combine on the session.
 * OnChange_Category acts only when the toggled entry is on and differs from the last one. It then
 * passes the matching sort array to the list's popup and sets the list's item type before
 * redrawing. Both mappings use the same indices 0 to 6. Start clears the list's selection by
 * passing null.
 */
using UnityEngine;
using System.Collections.Generic;

public class NSceneItemBookRootGui : NSceneRootGuiBase {
	public static NSceneItemBookRootGui sm_Instance = null;
	public UIToggle[] m_tgCategory;
	[HideInInspector]
	protected bool m_bGuiUpdate = false;

	public NItemBookListGui m_ListGui = null;

	/// <summary>
	/// Sort options per category, matched by index in SetPopupList. Every array starts with Grade.
	/// Rings and necklaces offer eight options, and the DevilCrystal category offers Grade only.
	/// </summary>
	GameSort.SortType[]		WeaponsSort		= new GameSort.SortType[] {	GameSort.SortType.Grade, GameSort.SortType.Attack, GameSort.SortType.Magic, GameSort.SortType.Critical};	
	GameSort.SortType[]		ArmorsSort		= new GameSort.SortType[] {	GameSort.SortType.Grade, GameSort.SortType.Defence, GameSort.SortType.Regist, GameSort.SortType.Life };
	GameSort.SortType[]		GlovesSort		= new GameSort.SortType[] {	GameSort.SortType.Grade, GameSort.SortType.Defence, GameSort.SortType.Regist, GameSort.SortType.Life };
	GameSort.SortType[]		ShoseSort		= new GameSort.SortType[] {	GameSort.SortType.Grade, GameSort.SortType.Defence, GameSort.SortType.Regist, GameSort.SortType.Life };
	GameSort.SortType[]		RingSort		= new GameSort.SortType[] {	GameSort.SortType.Grade, GameSort.SortType.Attack, GameSort.SortType.Magic, GameSort.SortType.Defence, GameSort.SortType.Regist, GameSort.SortType.Life, GameSort.SortType.Mana, GameSort.SortType.Critical };
	GameSort.SortType[]		NecklaceSort	= new GameSort.SortType[] {	GameSort.SortType.Grade, GameSort.SortType.Attack, GameSort.SortType.Magic, GameSort.SortType.Defence, GameSort.SortType.Regist, GameSort.SortType.Life, GameSort.SortType.Mana, GameSort.SortType.Critical };
	GameSort.SortType[]		DevilSort		= new GameSort.SortType[] {	GameSort.SortType.Grade };

	//-----------------------------------------------------------------
	// Protected variables.
	//-----------------------------------------------------------------
	private int 			sm_LastSelected = -1;

	//-----------------------------------------------------------------
	// Engine interface.
	//-----------------------------------------------------------------
	protected override void Awake()	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start() {
		base.Start();
		UpdateItemSelect(null);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		sm_Instance = null;
	}

	void OnEnable() {
	}

	//-----------------------------------------------------------------
	// UI Event handling.
	//-----------------------------------------------------------------
	public void OnClick_PrepStage() {
		if(NItemBookManager.sm_Instance != null )
			NItemBookManager.sm_Instance.ChangeToPreStage();
	}

	//-------------------------------------------------
	// 조합하기 
	public void OnClick_Combine()
	{
		if (NItemInven.sm_Instance != null)
		{
			// CombineCheck fills these three values. The combine starts only when it returns true
			// and the gold check for itemPrice passes.
			int targetItemIndex = 0;
			int itemPrice = 0;
			List<ulong>	sParts = null;

			if (NItemInven.sm_Instance.CombineCheck(ref targetItemIndex, ref sParts, ref itemPrice))
			{
				if (!NUserInstance.CheckWealthBalance(WealthType.Gold, itemPrice, 1))
					return;

				// The coroutine runs on the session's component rather than on this GUI, so its
				// lifetime follows the session.
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemCombine(targetItemIndex, sParts));
			}
		}
	}

	//-----------------------------------------------------------------
	// Popular methods.
	//-----------------------------------------------------------------
	public void OnChange_Category(int index)
	{		
		if (m_tgCategory != null && index < m_tgCategory.Length)
		{
			// Only a toggle that is now on is handled. Repeating the current index is ignored, so
			// the list is not rebuilt for the same category.
			if (m_tgCategory[index].value == true)
			{
				if (sm_LastSelected != index)
				{
					// Must be set before UpdateItemDataSort, which reads this field rather than
					// the index argument.
					sm_LastSelected = index;
					SetPopupList(sm_LastSelected);
					UpdateItemDataSort();
				}
			}
		}
	}

	/// <summary>
	/// For example, category 4 passes RingSort, with its eight entries, to the list popup. Values
	/// outside 0 to 6, or a missing list instance, change nothing.
	/// </summary>
	public void SetPopupList(int itemCategory)
	{	
		switch (itemCategory)
		{		
			case 0:		// 무기
				if (NItemBookListGui.sm_Instance != null)
					NItemBookListGui.sm_Instance.SetPoupList(WeaponsSort);			
				break;

			case 1:		//	갑옷
				if (NItemBookListGui.sm_Instance != null)
					NItemBookListGui.sm_Instance.SetPoupList(ArmorsSort);
				break;
                
			case 2:		//	장갑
				if (NItemBookListGui.sm_Instance != null)
					NItemBookListGui.sm_Instance.SetPoupList(GlovesSort);
				break;

			case 3:		//	신발
				if (NItemBookListGui.sm_Instance != null)
					NItemBookListGui.sm_Instance.SetPoupList(ShoseSort);
				break;

			case 4:		//	반지
				if (NItemBookListGui.sm_Instance != null)
					NItemBookListGui.sm_Instance.SetPoupList(RingSort);
				break;

			case 5:		//	목걸이
				if (NItemBookListGui.sm_Instance != null)
					NItemBookListGui.sm_Instance.SetPoupList(NecklaceSort);
				break;

			case 6:		//	악마의 수정
				if (NItemBookListGui.sm_Instance != null)
					NItemBookListGui.sm_Instance.SetPoupList(DevilSort);
				break;
		}
	}

	public void UpdateItemDataSort()
	{
		if (NItemInven.sm_Instance == null || m_ListGui == null)
			return;

		// Uses the same indices as SetPopupList. An unmatched value keeps the previous type but
		// the list is still redrawn.
		switch (sm_LastSelected) {
            case 0:		// 무기
                m_ListGui.m_Type = NItemType.Weapon;
                break;
            case 1:		//	갑옷
                m_ListGui.m_Type = NItemType.Armor;
                break;
            case 2:		//	장갑
                m_ListGui.m_Type = NItemType.Gloves;
                break;
            case 3:		//	신발
                m_ListGui.m_Type = NItemType.Shose;
                break;
            case 4:		//	반지
                m_ListGui.m_Type = NItemType.Ring;
                break;
            case 5:		//	목걸이
                m_ListGui.m_Type = NItemType.Necklace;
                break;
            case 6:		//	악마의 수정
                m_ListGui.m_Type = NItemType.DevilCrystal;
                break;
		}

        if (m_ListGui != null)
            m_ListGui.UpdateGui();
	}

	public void UpdateItemSelect(NUpdateItemInfo selectItemInfo)
	{
		if (m_ListGui != null)
			m_ListGui.UpdateItemSelect(selectItemInfo);
	}
}
