/// <summary>
/// Item grade names 1 to 6 after None; End, 7, is one past Myth.
/// </summary>
public enum NItemGradeName
{
	None = 0,
	Nomal = 1,
	Luxury = 2,
	Rare = 3,
	Hero = 4,
	Legend = 5,
	Myth = 6,
	End = 7
}
