using System;

/// <summary>
/// User record as the login answer carries it.
/// </summary>
public class NetUserInfo
{
	public string nick_name;
	public uint user_exp;
	public uint user_skill;
	/// <summary>
	/// The currencies are uint: they cannot go below zero, and unchecked subtraction past zero
	/// wraps to a huge value instead.
	/// </summary>
	public uint gold;
	public uint ruby;
	public uint crystal;
	public uint dagger;
	public uint flag;
	public uint diamond;
	public uint scales;
	public uint light_key;
	public uint portal;
	public uint skull;
	public uint daily;
	public uint honor;
	public uint mileage;
	public uint highest_clear_advstage_index;
	public uint highest_clear_story_index;
	/// <summary>
	/// The inventory limits are uint as well.
	/// </summary>
	public uint item_inven_max_count;
	public uint card_inven_max_count;
	public DateTime server_time;
	public DateTime stamina_update_time;
	public DateTime dagger_update_time;
	public DateTime gcrystal_update_time;
	public DateTime portal_update_time;
	public DateTime skull_update_time;
	public DateTime daily_update_time;
	public DateTime support_gold_time;
	public DateTime engineer_send_time;
	public DateTime castle_repair_time;
	public DateTime red_quartz_update_time;
	public DateTime boss_update_time;
}
