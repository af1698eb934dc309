/// <summary>
/// Cost kinds, one per priced action, numbered consecutively from 1 to 30 with None as 0. Because
/// the numbers leave no gaps, any value above 30 or below 0 matches no member, and Enum.ToString
/// then returns the bare number instead of a name.
/// </summary>
public enum NCostType
{
	None = 0,
	CampEnhance = 1,
	SkillEnhanceGold = 2,
	SkillEnhanceMaterial = 3,
	HeroEnhance = 4,
	HeroEvolution = 5,
	HeroSell = 6,
	HeroTranscendence = 7,
	HeroCompose = 8,
	InvadeBonus = 9,
	InvadeSearch = 10,
	ItemCombine = 11,
	ItemEnhance = 12,
	ItemSell = 13,
	ItemSellMoneyMaterial = 14,
	ItemUnEquip = 15,
	RuneCombine = 16,
	RuneConversion = 17,
	RuneRemove = 18,
	AdventureClearGold = 19,
	AdventureClearCardExp = 20,
	AdventureClearAccountExp = 21,
	CardExp = 22,
	UserExp = 23,
	RemovePeriod = 24,
	DevilContract = 25,
	DevilContractCancle = 26,
	UserLevelupAddCrystal = 27,
	CalcRandomLevelupPrice = 28,
	CardSpecialRebirthGold = 29,
	GuildFormationEnhance = 30,
}
