using System;
using System.Collections.Generic;

/// <summary>
/// A card record on the wire.
/// </summary>
public class NetCardInfo
{
	public ulong user_seq;
	public ulong card_seq;
	public uint card_index;
	public uint card_exp;
	public uint card_enhance_point;
	/// <summary>
	/// Promotion, transcendence and the skill enhance levels are bytes, each from 0 to 255.
	/// </summary>
	public byte card_promotion;
	public byte card_transcendence;
	public byte card_guild_troop;
	public byte card_guild_training;
	public byte skill_enhance_active1;
	public byte skill_enhance_active2;
	public byte skill_enhance_ultimate;
	public List<NetItemInfo> equip_items;
	public List<NetCardTroopInfo> card_troop_info;
	public List<NetCardSkillInfo> card_skill_info;
	public DateTime reg_date;
	public DateTime expire_date;
	public NItemExpireType expire_type;
	/// <summary>
	/// is_lock is a byte flag, not a bool; test it against zero.
	/// </summary>
	public byte is_lock;
	public byte road_trial_hp_rate;
	public byte road_trial_mp_rate;
	public ushort road_trial_enter_day;
}
