using System;

/// <summary>
/// The guild war the guild is in.
/// </summary>
public class NetGuildWarInfo
{
	public ulong enemy_guild_seq;
	public string enemy_guild_name;
	public byte enemy_guild_mark_layer1;
	public byte enemy_guild_mark_layer2;
	public DateTime ready_dt;
	public DateTime war_dt;
	public DateTime rest_dt;
}
