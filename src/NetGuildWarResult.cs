using System.Collections.Generic;

/// <summary>
/// The result of a guild war.
/// </summary>
public class NetGuildWarResult
{
	public ulong guild_war_seq;
	public string enemy_guild_name;
	public int result;
	public uint gold;
	public uint guild_war_lp;
	public NetGuildWarMember myInfo;
	public List<NetGuildWarMember> member_rank;
}
