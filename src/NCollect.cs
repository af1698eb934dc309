/// <summary>
/// Collect states numbered 0 to 2, with Max, 3, as one past the last.
/// </summary>
public enum NCollect
{
	None = 0,
	TroopIn = 1,
	Collect = 2,
	Max = 3
}
