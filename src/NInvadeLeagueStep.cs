/// <summary>
/// League steps 1 to 3 above NLeagueStep_None, which is the zero default.
/// </summary>
public enum NInvadeLeagueStep
{
	NLeagueStep_None = 0,
	NLeagueStep_1 = 1,
	NLeagueStep_2 = 2,
	NLeagueStep_3 = 3,
}
