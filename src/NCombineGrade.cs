/// <summary>
/// Combine grade filters where All is 0 and Myth to Rare run 1 to 4.
/// </summary>
public enum NCombineGrade
{
	All = 0,
	Myth = 1,
	Legend = 2,
	Hero = 3,
	Rare = 4,
	Max = 5
}
