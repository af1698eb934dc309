/*
 * Wraps an item inventory panel for hero equipment. On Start it leaves out enhancement materials
 * and applies the equipment filter list, and UpdateGui refreshes the inventory on request.
 */
using UnityEngine;

public class NHeroDetailItemFrameGui : NGuiBase
{
    public NPanelItemInvenGui m_ItemInvenGui;
	/// <summary>
	/// Filter list passed to the inventory: All first, then one entry for each of the six equipment
	/// slot types.
	/// </summary>
	[HideInInspector]public GameSort.FilterType[] EquipFilter = new GameSort.FilterType[]{ GameSort.FilterType.All
		, GameSort.FilterType.Weapon
		, GameSort.FilterType.Armor
		, GameSort.FilterType.Gloves
		, GameSort.FilterType.Shose
		, GameSort.FilterType.Ring
		, GameSort.FilterType.Necklace
	};

	protected override void Start()
	{
		base.Start();

        if (m_ItemInvenGui != null)
        {
            m_ItemInvenGui.SetExceptItemType(NItemType.MaterialEnhance);
            m_ItemInvenGui.SetFilter(EquipFilter);
        }
	}

	void Update ()
    {
	
	}

    public void Init()
    {
    }

    public void UpdateGui()
    {
        if (m_ItemInvenGui != null)
            m_ItemInvenGui.UpdateItemInven();
    }
}
