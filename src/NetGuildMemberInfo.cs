using System;

/// <summary>
/// A guild member.
/// </summary>
public class NetGuildMemberInfo
{
	public ulong user_seq;
	public string user_nickname;
	public uint user_exp;
	public uint user_level;
	public uint master_card_index;
	public NGuildGrade guild_member_grade;
	public uint battle_point;
	public uint contributiveness;
	public DateTime contributiveness_update_dt;
	public uint tax;
	public DateTime tax_update_dt;
	public byte gold_send_cnt;
	/// <summary>
	/// attendence_day is a string, not a count or a date.
	/// </summary>
	public string attendence_day;
	public DateTime last_login_time;
}
