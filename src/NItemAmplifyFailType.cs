/// <summary>
/// Amplify fail kinds: None is 0, then Minus, Zero and Broken as 1 to 3.
/// </summary>
public enum NItemAmplifyFailType
{
	None = 0,
	Minus = 1,
	Zero = 2,
	Broken = 3
}
