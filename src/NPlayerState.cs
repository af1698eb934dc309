/// <summary>
/// Enable is 0, so a default-initialised player reads as enabled.
/// </summary>
public enum NPlayerState
{
	Enable = 0,
	Disable = 1,
	Destroy = 2
}
