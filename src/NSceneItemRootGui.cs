/*
 * Drives the item scene's root GUI: it keeps a static instance for other panels, maps category
 * toggles to inventory filter arrays, opens sell, devil cristal, equip, decomposition, reward and
 * help dialogs through manager singletons, and refreshes hero equipment views on request. A
 * category choice flows from a UIToggle callback into m_SelectCategory and then into
 * m_ItemInvenGui.SetFilter. New-item marks per category are hidden in Start and then switched on
 * from NItemInven state by UpdateNewMark.
 */
using UnityEngine;

public class NSceneItemRootGui : NSceneRootGuiBase
{
	/// <summary>
	/// Values double as indexes into m_tgCategory and m_newItemCategory; Max has no case in
	/// OnChange_Category, so it gets no filter array.
	/// </summary>
	public enum CategoryItem
	{
		Gear,
		Accessory,
		DevilCristal,
		Etc,
		Max
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; NpanelAwakenItemGui reaches RefreshHeroInven through
	/// it.
	/// </summary>
	public static NSceneItemRootGui sm_Instance;

	public GameObject m_ItemSellPrefab;

	public GameObject m_ItemDevilcristalPrefab;

	public GameObject m_ItemEquipPrefab;

	public GameObject m_ItemSellRewardGui;

	public NPanelItemInvenGui m_ItemInvenGui;

	public NItemInvenGui[] m_HeroEquipInvenGuis;

	protected NSceneItemRootGui.CategoryItem m_SelectCategory;

	public UIToggle[] m_tgCategory;

	public GameObject[] m_newItemCategory;

	/// <summary>
	/// Filter sets handed to SetFilter by OnChange_Category, one per CategoryItem; for example,
	/// Accessory yields All, Ring and Necklace.
	/// </summary>
	[HideInInspector]
	public GameSort.FilterType[] GearFilter = new GameSort.FilterType[]
	{
		GameSort.FilterType.All,
		GameSort.FilterType.Weapon,
		GameSort.FilterType.Armor,
		GameSort.FilterType.Gloves,
		GameSort.FilterType.Shose
	};

	[HideInInspector]
	public GameSort.FilterType[] AccessoryFilter = new GameSort.FilterType[]
	{
		GameSort.FilterType.All,
		GameSort.FilterType.Ring,
		GameSort.FilterType.Necklace
	};

	[HideInInspector]
	public GameSort.FilterType[] DevilFilter = new GameSort.FilterType[]
	{
		GameSort.FilterType.Devil
	};

	[HideInInspector]
	public GameSort.FilterType[] EtcFilter = new GameSort.FilterType[]
	{
		GameSort.FilterType.Etc
	};

	public NSceneItemRootGui.CategoryItem SelectCategory
	{
		get
		{
			return this.m_SelectCategory;
		}
		set
		{
			this.m_SelectCategory = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		NSceneItemRootGui.sm_Instance = this;
		// Turns on the toggle for the current category (Gear, index 0, unless set otherwise) so
		// the UI starts in step with m_SelectCategory; an index past the array end is skipped.
		int num = (int)this.SelectCategory;
		if (this.m_tgCategory != null && num < this.m_tgCategory.Length)
		{
			this.m_tgCategory[num].value = true;
		}
	}

	protected override void Start()
	{
		base.Start();
		// Every mark is hidden first, because UpdateNewMark only ever activates marks and never
		// hides them.
		for (int i = 0; i < this.m_newItemCategory.Length; i++)
		{
			if (this.m_newItemCategory[i] != null)
			{
				this.m_newItemCategory[i].SetActive(false);
			}
		}
		this.UpdateNewMark();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NSceneItemRootGui.sm_Instance = null;
	}

	public void RefreshHeroInven()
	{
		if (this.m_HeroEquipInvenGuis == null)
		{
			return;
		}
		// Null entries are skipped; each remaining view reloads hero info before its item
		// inventory.
		for (int i = 0; i < this.m_HeroEquipInvenGuis.Length; i++)
		{
			if (!(this.m_HeroEquipInvenGuis[i] == null))
			{
				this.m_HeroEquipInvenGuis[i].ReflashHeroInfo();
				this.m_HeroEquipInvenGuis[i].ReflashItemInven();
			}
		}
	}

	public void OnChange_Category(int index)
	{
		// Acts only for the toggle that is now on, so the callback for a toggle being switched off
		// does not change the category. For Max no case matches, and a null filter is passed to
		// SetFilter.
		if (this.m_tgCategory != null && index < this.m_tgCategory.Length && this.m_tgCategory[index].value)
		{
			this.m_SelectCategory = (NSceneItemRootGui.CategoryItem)index;
			GameSort.FilterType[] filter = null;
			switch (this.m_SelectCategory)
			{
			case NSceneItemRootGui.CategoryItem.Gear:
				filter = this.GearFilter;
				break;
			case NSceneItemRootGui.CategoryItem.Accessory:
				filter = this.AccessoryFilter;
				break;
			case NSceneItemRootGui.CategoryItem.DevilCristal:
				filter = this.DevilFilter;
				break;
			case NSceneItemRootGui.CategoryItem.Etc:
				filter = this.EtcFilter;
				break;
			}
			if (this.m_ItemInvenGui != null)
			{
				this.m_ItemInvenGui.SetFilter(filter);
			}
		}
	}

	public void OnClick_ChangeToLobby()
	{
		if (NItemManager.sm_Instance != null)
		{
			NItemManager.sm_Instance.ChangeToLobby();
		}
	}

	public void OnClick_OpenItemSellDlg()
	{
		// The sell dialog is pushed only when none is open (NItemSellInfoGui.sm_Instance is null);
		// ItemSelectUnLockAll is then called on the open inventory panel.
		if (NItemManager.sm_Instance != null && this.m_ItemSellPrefab != null && NItemSellInfoGui.sm_Instance == null)
		{
			NItemManager.sm_Instance.PushDialog(this.m_ItemSellPrefab);
			if (NPanelItemInvenGui.sm_Instance)
			{
				NPanelItemInvenGui.sm_Instance.ItemSelectUnLockAll();
			}
		}
	}

	public void OnClick_OpenItemDevilcristalDlg()
	{
		// Same single-instance guard as the sell dialog, keyed on NItemDevilCristal.sm_Instance;
		// the equip dialog below uses NItemEquipGui.sm_Instance.
		if (NItemManager.sm_Instance != null && this.m_ItemDevilcristalPrefab != null && NItemDevilCristal.sm_Instance == null)
		{
			NItemManager.sm_Instance.PushDialog(this.m_ItemDevilcristalPrefab);
		}
	}

	public void OnClick_OpenItemEquipDlg()
	{
		if (NItemManager.sm_Instance != null && this.m_ItemEquipPrefab != null && NItemEquipGui.sm_Instance == null)
		{
			NItemManager.sm_Instance.PushDialog(this.m_ItemEquipPrefab);
		}
	}

	/// <summary>
	/// Pushes the reward popup and, if it carries an NSellRewardGui, passes it the gold before and
	/// after the sale; with no popup or no component the gold values are not shown.
	/// </summary>
	public void OpenSellRewardGui(long oldGold, long newGold)
	{
		if (NItemManager.sm_Instance != null && this.m_ItemSellRewardGui != null)
		{
			GameObject popup = NItemManager.sm_Instance.PushDialog(this.m_ItemSellRewardGui);
			if (popup != null)
			{
				NSellRewardGui nSellRewardGui = popup.GetComponent<NSellRewardGui>();
				if (nSellRewardGui != null)
				{
					nSellRewardGui.UpdateSellItemResult(oldGold, newGold);
				}
			}
		}
	}

	public void OnClick_OpenDecompositionDlg()
	{
		// Loaded by bundle path with caching type Mortality_LoadStep rather than from a prefab
		// field; the inventory call runs only if a dialog object came back.
		GameObject gameObject = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NItemDecompositionGuiPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if (gameObject != null && NPanelItemInvenGui.sm_Instance)
		{
			NPanelItemInvenGui.sm_Instance.ItemSelectUnLockAll();
		}
	}

	public void OnClick_OpenHelp()
	{
		if (NHelpInven.sm_Instance != null)
		{
			NHelpInven.sm_Instance.OpenHelp(NHelpLeftTabType.Equip, 0);
		}
	}

	public void UpdateNewMark()
	{
		// Returns early, leaving all marks as they are, when there is no array, no inventory, or
		// no new item at all.
		if (this.m_newItemCategory == null || NItemInven.sm_Instance == null || !NItemInven.sm_Instance.IsNewItemInItemInven())
		{
			return;
		}
		// The Gear mark (index 0) covers Weapon, Armor, Gloves and Shose, the same types as
		// GearFilter. Every mark in this method requires the array to hold more than three
		// entries, so with three or fewer none is shown.
		if (NItemInven.sm_Instance.IsNewItemByType(NItemType.Weapon) || NItemInven.sm_Instance.IsNewItemByType(NItemType.Armor) || NItemInven.sm_Instance.IsNewItemByType(NItemType.Gloves) || NItemInven.sm_Instance.IsNewItemByType(NItemType.Shose))
		{
			if (this.m_newItemCategory.Length > 3 && this.m_newItemCategory[0] != null)
			{
				this.m_newItemCategory[0].SetActive(true);
			}
		}
		if (NItemInven.sm_Instance.IsNewItemByType(NItemType.Ring) || NItemInven.sm_Instance.IsNewItemByType(NItemType.Necklace))
		{
			if (this.m_newItemCategory.Length > 3 && this.m_newItemCategory[1] != null)
			{
				this.m_newItemCategory[1].SetActive(true);
			}
		}
		if (NItemInven.sm_Instance.IsNewItemByType(NItemType.DevilCrystal) && this.m_newItemCategory.Length > 3 && this.m_newItemCategory[2] != null)
		{
			this.m_newItemCategory[2].SetActive(true);
		}
		// Etc uses its own inventory check instead of a type test.
		if (NItemInven.sm_Instance.IsNewItemCategoryEtc() && this.m_newItemCategory.Length > 3 && this.m_newItemCategory[3] != null)
		{
			this.m_newItemCategory[3].SetActive(true);
		}
	}
}
