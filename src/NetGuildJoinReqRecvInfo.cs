using System;

/// <summary>
/// A user asking to join the guild.
/// </summary>
public class NetGuildJoinReqRecvInfo
{
	public ulong user_seq;
	public string nick_name;
	public uint user_level;
	public uint battle_point;
	public int master_card_index;
	public DateTime last_login_time;
}
