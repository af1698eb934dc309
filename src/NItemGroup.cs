/*
 * Item groups numbered consecutively from 0 to 11; DefaultValue records None, the zero value.
 */
using System;
using System.ComponentModel;

[Flags]
[DefaultValue(NItemGroup.None)]
public enum NItemGroup
{
	None = 0,
	Card = 1,
	Item = 2,
	Material = 3,
	Lottery = 4,
	ItemLottery = 5,
	CardLottery = 6,
	Goods = 7,
	Ticket = 8,
	WeType = 9,
	ArType = 10,
	AcType = 11,
}
