/// <summary>
/// Each member without a value is one more than the one before it, so BlackLeague is 1, Bronz_2 is
/// 12, Bronz_1 is 13 and Master_2 is 62.
/// </summary>
public enum NInvadeLeagueEx
{
	None = 0,
	BlackLeague,
	Bronz_3 = 11,
	Bronz_2,
	Bronz_1,
	Silver_3 = 21,
	Silver_2,
	Silver_1,
	Gold_3 = 31,
	Gold_2,
	Gold_1,
	Platinum_3 = 41,
	Platinum_2,
	Platinum_1,
	Diamond_3 = 51,
	Diamond_2,
	Diamond_1,
	Master_1 = 61,
	Master_2,
	Master_3,
	Champion_1 = 71,
	Champion_2,
	Champion_3,
	Legend = 81,
}
