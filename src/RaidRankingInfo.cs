/// <summary>
/// A line of a raid's damage ranking.
/// </summary>
public class RaidRankingInfo
{
	public int rank;
	public ulong user_seq;
	public string nick_name;
	public string guild_name;
	public uint user_exp;
	public int master_card_index;
	public uint damage;
}
