using System;

/// <summary>
/// The current death temple season.
/// </summary>
public class NetDeathTempleSeasonInfo
{
	public DateTime startDt;
	public DateTime endDt;
}
