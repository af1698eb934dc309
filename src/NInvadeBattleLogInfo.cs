using System;

/// <summary>
/// One fight of an invasion.
/// </summary>
public class NInvadeBattleLogInfo
{
	public int attack;
	public string enemy_nick_name;
	public uint enemy_user_exp;
	public int clear_step;
	public int get_gold;
	public int get_point;
	public DateTime battle_time;
}
