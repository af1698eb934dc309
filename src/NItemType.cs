/*
 * Item types numbered consecutively from None, 0, to FormationBox, 63, with Max at 64. Two members
 * are extra names for existing values, so they add no new numbers, and DefaultValue records None.
 */
using System;
using System.ComponentModel;

[Flags]
[DefaultValue(NItemType.None)]
public enum NItemType
{
	None = 0,
	Weapon = 1,
	Armor = 2,
	Gloves = 3,
	Shose = 4,
	Ring = 5,
	Necklace = 6,
	DevilCrystal = 7,
	/// <summary>
	/// EquipWeapon shares the value 1 with Weapon, so ToString on that value may return either
	/// name.
	/// </summary>
	EquipWeapon = Weapon,
	/// <summary>
	/// EquipHammer shares the value 7 with DevilCrystal, so the two compare equal.
	/// </summary>
	EquipHammer = DevilCrystal,
	HighCardLottery = 8,
	HighItemLottery = 9,
	NorCardLottery = 10,
	NorItemLottery = 11,
	CardLottery11 = 12,
	ItemLottery11 = 13,
	ChoiceItemLottery = 14,
	ChoiceCardLottery = 15,
	PeriodChoiceCardLottery = 16,
	AttendChoiceCardLottery = 17,
	PeriodChoiceItemLottery = 18,
	PeriodCardLottery = 19,
	PeriodItemLottery = 20,
	HBoxLottery = 21,
	DBoxLottery = 22,
	Crystal = 23,
	Dagger = 24,
	Flag = 25,
	Gold = 26,
	Ruby = 27,
	Diamond = 28,
	Medal = 29,
	LightKey = 30,
	Portal = 31,
	Skull = 32,
	DailyDungeon = 33,
	Honor = 34,
	Scales = 35,
	Material = 36,
	MaterialEnhance = 37,
	MatSkillWater = 38,
	MatSkillFire = 39,
	MatSkillWind = 40,
	MatSkillEarth = 41,
	MatSkillDark = 42,
	MatSkillLight = 43,
	RuneAd = 44,
	RuneAp = 45,
	RuneArmor = 46,
	AutoSkillTicket = 47,
	RelieveTicketHero = 48,
	RelieveTicketItem = 49,
	MaterialAmplify = 50,
	BrokeAmplifyProtect = 51,
	CardPeriodRemove = 52,
	ItemPeriodRemove = 53,
	WePeriodRemove = 54,
	ArPeriodRemove = 55,
	AcPeriodRemove = 56,
	TranscendenceKeep = 57,
	RebornMaterial = 58,
	MoneyMaterial = 59,
	Mithril = 60,
	RebornTicket = 61,
	InvenBox = 62,
	FormationBox = 63,
	/// <summary>
	/// Max, 64, names no item; it is one past FormationBox.
	/// </summary>
	Max = 64,
}
