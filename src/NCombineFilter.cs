/// <summary>
/// Combine list filters numbered 0 to 2; Max, 3, is their count.
/// </summary>
public enum NCombineFilter
{
	All = 0,
	Possible = 1,
	Possesion = 2,
	Max = 3
}
