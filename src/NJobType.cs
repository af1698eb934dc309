/// <summary>
/// Job types 1 to 5 after None; Max, 6, is one past Fairy.
/// </summary>
public enum NJobType
{
	None = 0,
	Warrior = 1,
	Mage = 2,
	Hunter = 3,
	Core = 4,
	Fairy = 5,
	Max = 6,
}
