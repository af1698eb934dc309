/// <summary>
/// A line of the pvp ranking.
/// </summary>
public class NetPvpRankingInfo
{
	public uint rank;
	public ulong user_seq;
	public string nick_name;
	public string guild_name;
	public int master_card_index;
	public uint lp_point;
}
