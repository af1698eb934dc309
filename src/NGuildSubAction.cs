/// <summary>
/// Guild sub-actions numbered 1 to 5, so no member is zero.
/// </summary>
public enum NGuildSubAction
{
	Create = 1,
	Join = 2,
	Secede = 3,
	Deportation = 4,
	Gold = 5,
}
