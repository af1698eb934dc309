/// <summary>
/// The user's standing in a raid.
/// </summary>
public class NetRaidDetailInfo
{
	public uint Rank;
	public uint Damage;
	public bool IsRecvReward;
}
