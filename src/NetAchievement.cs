using System.Collections.Generic;

/// <summary>
/// Achievements changed by a request: ids to drop and the packed changed units.
/// </summary>
public class NetAchievement
{
	public List<uint> deleteList;
	public byte[] updateRawData;
}
