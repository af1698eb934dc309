/*
 * Trade categories 1 to 4 after None; DefaultValue records None.
 */
using System.ComponentModel;

[DefaultValue(NItemTradeCategory.None)]
public enum NItemTradeCategory
{
	None = 0,
	Weapons = 1,
	Armors = 2,
	Accessory = 3,
	Etc = 4,
}
