/// <summary>
/// Invade leagues ranked 1 to 8 above None, with BlackList set apart at 10, which leaves 9 unnamed.
/// </summary>
public enum NInvadeLeague
{
	NInvadeLeague_None = 0,
	NInvadeLeague_Bronz = 1,
	NInvadeLeague_Silver = 2,
	NInvadeLeague_Gold = 3,
	NInvadeLeague_Platinum = 4,
	NInvadeLeague_Master = 5,
	NInvadeLeague_Diamond = 6,
	NInvadeLeague_Champion = 7,
	NInvadeLeague_Legend = 8,
	NInvadeLeague_BlackList = 10
}
