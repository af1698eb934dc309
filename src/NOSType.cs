/// <summary>
/// Operating systems stored in a signed byte, from None 0 through Windows 3.
/// </summary>
public enum NOSType : sbyte
{
	None = 0,
	Ios = 1,
	Android = 2,
	Windows = 3
}
