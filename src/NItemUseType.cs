/// <summary>
/// Item use kinds 1 to 3 after None; Max, 4, is one past.
/// </summary>
public enum NItemUseType
{
	None = 0,
	Permanent = 1,
	Count = 2,
	Instant = 3,
	Max = 4,
}
