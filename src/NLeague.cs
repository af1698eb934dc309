/// <summary>
/// Leagues numbered 1 to 7 after NLeague_None, ending at NLeague_Challenge.
/// </summary>
public enum NLeague
{
	NLeague_None = 0,
	NLeague_Bronz = 1,
	NLeague_Silver = 2,
	NLeague_Gold = 3,
	NLeague_Platinum = 4,
	NLeague_Master = 5,
	NLeague_Diamond = 6,
	NLeague_Challenge = 7,
}
