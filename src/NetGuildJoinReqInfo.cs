/// <summary>
/// A guild the user asked to join.
/// </summary>
public class NetGuildJoinReqInfo
{
	public ulong guild_seq;
	public string guild_name;
	public string guild_master_nickname;
	public string guild_intro;
	public int guild_mark_layer1;
	public int guild_mark_layer2;
	public ulong guild_point;
	public uint guild_war_lp;
	public byte is_reject;
	public uint rank;
	public int lastWeekRank;
}
