/// <summary>
/// Item grades 1 to 6 after ItemGrade_None; ItemGrade_Max, 7, is one past.
/// </summary>
public enum NItemGrade
{
	ItemGrade_None = 0,
	ItemGrade_1 = 1,
	ItemGrade_2 = 2,
	ItemGrade_3 = 3,
	ItemGrade_4 = 4,
	ItemGrade_5 = 5,
	ItemGrade_6 = 6,
	ItemGrade_Max = 7,
}
