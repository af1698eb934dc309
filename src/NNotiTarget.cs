/// <summary>
/// Notice targets with implicit numbers: ALL 0, AOS 1, IOS 2, EACH 3.
/// </summary>
public enum NNotiTarget
{
	ALL = 0,
	AOS,
	IOS,
	EACH
}
