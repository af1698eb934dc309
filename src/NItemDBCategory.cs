/// <summary>
/// Item database categories 1 to 6 after None, from Ruby as 1 to Card as 6.
/// </summary>
public enum NItemDBCategory
{
	None = 0,
	Ruby = 1,
	Gold = 2,
	Coin = 3,
	Crystal = 4,
	Item = 5,
	Card = 6,
}
