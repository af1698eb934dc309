/// <summary>
/// A guild as the server describes it.
/// </summary>
public class NetGuildInfo
{
	public ulong guild_seq;
	public string guild_name;
	public string guild_master_nickname;
	public string guild_intro;
	public string guild_notice;
	public byte guild_mark_layer1;
	public byte guild_mark_layer2;
	public ulong guild_exp;
	public ulong guild_gold;
	public ushort guild_castle_level;
	public int guild_membercnt;
	public byte guild_autoreg;
	/// <summary>
	/// The tax ratio is a byte, so it holds 0 to 255.
	/// </summary>
	public byte guild_taxratio;
	public uint condition_user_level;
	public uint condition_user_battle_point;
	public uint guild_war_lp;
	public int guild_war_state;
	public uint rank;
	public uint rank_point;
	/// <summary>
	/// lastWeekRank is signed while rank is unsigned.
	/// </summary>
	public int lastWeekRank;
	public int guild_war_successive_win_count;
}
