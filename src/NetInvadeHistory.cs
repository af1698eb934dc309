using System;

/// <summary>
/// One invasion in the user's history.
/// </summary>
public class NetInvadeHistory
{
	public ulong history_seq;
	public int invade_type;
	public string target_nick_name;
	public string target_guild_name;
	public int target_master_card_index;
	public int clear_step;
	public uint invade_gold_ore;
	public int is_revenge;
	public DateTime reg_dt;
}
