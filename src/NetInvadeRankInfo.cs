/// <summary>
/// A line of the invasion ranking.
/// </summary>
public class NetInvadeRankInfo
{
	public uint rank;
	public string nick_name;
	public string guild_name;
	public int master_card_index;
	public uint re_point;
}
