/// <summary>
/// Card classes ranked upward by number, from D as 1 to S as 5.
/// </summary>
public enum NCardClass
{
	None = 0,
	D = 1,
	C = 2,
	B = 3,
	A = 4,
	S = 5,
}
