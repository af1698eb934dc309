/// <summary>
/// Buff usage kinds numbered 0 to 4; Max, 5, is one past the last.
/// </summary>
public enum NBuffUse
{
	None = 0,
	Permanent = 1,
	Duration = 2,
	Instance = 3,
	Phase = 4,
	Max = 5,
}
