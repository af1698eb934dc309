/// <summary>
/// Content identifiers numbered 0 to 5, with InfinityTower as the zero default.
/// </summary>
public enum NContentsID
{
	InfinityTower = 0,
	Pvp = 1,
	Invade = 2,
	Raid = 3,
	Daily = 4,
	Guild = 5,
}
