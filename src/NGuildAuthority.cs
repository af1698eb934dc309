/// <summary>
/// Guild authority kinds numbered 1 to 8 after None, with no gaps.
/// </summary>
public enum NGuildAuthority
{
	None = 0,
	Deportation = 1,
	Join = 2,
	Laboratory = 3,
	Notice = 4,
	JoinCondition = 5,
	SendTroop = 6,
	Dungeon = 7,
	Gold = 8
}
