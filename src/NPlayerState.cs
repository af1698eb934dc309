/// <summary>
/// Enable is 0, so a default-initialised player reads as enabled.
/// </summary>
public enum NPlayerState
{
	Enable = 0,
	Disable = 1,
	// Other names for the live state used across the code.
	PlayerState_Ingame = Enable, PlayerState_Live = Enable, Alive = Enable, Appear = Enable, Land = Enable, Live = Enable, NORMAL = Enable, NPlayerState_Normal = Enable, NPlayerState_Idle = Enable,
	Destroy = 2
}
