/// <summary>
/// A line of the death temple ranking.
/// </summary>
public class NetDeathTempleRankingInfo
{
	public uint rank;
	public ulong user_seq;
	public string nick_name;
	public string guild_name;
	public int master_card_index;
	public uint death_point;
}
