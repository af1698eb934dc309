/// <summary>
/// Damage kinds 1 to 10 after None; Max, 11, is one past Static.
/// </summary>
public enum NDamageType
{
	None = 0,
	Ad = 1,
	Ap = 2,
	Fire = 3,
	Water = 4,
	Wind = 5,
	Earth = 6,
	Dark = 7,
	Light = 8,
	Super = 9,
	Static = 10,
	Max = 11,
}
