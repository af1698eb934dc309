/// <summary> Inventory picked by the cheat reset command: 1 items, 2 heroes, 3 devil stones, 4 all. </summary>
public enum eInvenType : short
{
	E_INVEN_ITEM = 1,
	E_INVEN_HERO = 2,
	E_INVEN_EVIL_STORE = 3,
	E_INVEN_ALL = 4,
}
