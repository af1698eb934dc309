/// <summary>
/// Guild lab states Normal 0 and Research 1; Max, 2, is their count.
/// </summary>
public enum NGuildLabState
{
	Normal = 0,
	Research = 1,
	Max = 2,
}
