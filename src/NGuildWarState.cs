/// <summary>
/// Guild war states numbered 0 to 4; Pre is another name for Matching, value 1.
/// </summary>
public enum NGuildWarState
{
	None = 0,
	Matching = 1,
	Ready = 2,
	War = 3,
	Rest = 4,
	Pre = Matching
}
