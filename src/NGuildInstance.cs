using System;
using System.Collections.Generic;

/// <summary>
/// One guild as the client knows it: the server's guild info (BaseInfo) with typed accessors,
/// its members by user seq (filled by NGuildInven), its castle, and the refresh flags of the
/// member list and of the enemy gate troops in a guild war.
/// </summary>
public class NGuildInstance
{
	protected NetGuildInfo m_BaseInfo = null;
	protected NGuildCastleInstance m_GuildCastleInst = new NGuildCastleInstance();
	protected NGuildWarState m_WarState = NGuildWarState.None;
	protected Dictionary<NGuildGate, NetCastleGateTroop> m_CastleGateTroops = new Dictionary<NGuildGate, NetCastleGateTroop>();

	public Dictionary<ulong, NetGuildMemberInfo> _Members = new Dictionary<ulong, NetGuildMemberInfo>();

	// The member list is asked again when set, or 5 minutes after the last answer.
	public bool m_Dirty_Members = true;
	public DateTime m_Dirty_Members_Time = DateTime.MinValue;

	// One flag per gate (gate N at N-1): the enemy troop of that gate is asked again when set.
	public bool[] m_Dirty_GuildWarCastleTroop = new bool[] { true, true, true, true };

	public NGuildInstance(NetGuildInfo info)
	{
		m_BaseInfo = info;
	}

	public NetGuildInfo BaseInfo
	{
		get { return m_BaseInfo; }
		set { m_BaseInfo = value; }
	}

	public NGuildCastleInstance GuildCastleInst
	{
		get { return m_GuildCastleInst; }
	}

	public ulong Seq { get { return m_BaseInfo.guild_seq; } }
	public string GuildName { get { return m_BaseInfo.guild_name; } }
	public string Master_Nickname { get { return m_BaseInfo.guild_master_nickname; } }
	public int Member_Count { get { return m_BaseInfo.guild_membercnt; } }

	public ulong Gold
	{
		get { return m_BaseInfo.guild_gold; }
		set { m_BaseInfo.guild_gold = value; }
	}

	public uint Exp
	{
		get { return (uint)m_BaseInfo.guild_exp; }
		set { m_BaseInfo.guild_exp = value; }
	}

	/// <summary> Guild level from the guild exp. </summary>
	public int Level
	{
		get { return NDataManager.GetGuildLevel(Exp); }
	}

	public uint Rank
	{
		get { return m_BaseInfo.rank; }
		set { m_BaseInfo.rank = value; }
	}

	public uint RankPoint
	{
		get { return m_BaseInfo.rank_point; }
		set { m_BaseInfo.rank_point = value; }
	}

	public string Notice
	{
		get { return m_BaseInfo.guild_notice; }
		set { m_BaseInfo.guild_notice = value; }
	}

	public string Intro
	{
		get { return m_BaseInfo.guild_intro; }
		set { m_BaseInfo.guild_intro = value; }
	}

	public byte TaxRatio
	{
		get { return m_BaseInfo.guild_taxratio; }
		set { m_BaseInfo.guild_taxratio = value; }
	}

	public byte Autoreg
	{
		get { return m_BaseInfo.guild_autoreg; }
		set { m_BaseInfo.guild_autoreg = value; }
	}

	public uint ConditionUserLevel
	{
		get { return m_BaseInfo.condition_user_level; }
		set { m_BaseInfo.condition_user_level = value; }
	}

	public uint ConditionUserBattlePoint
	{
		get { return m_BaseInfo.condition_user_battle_point; }
		set { m_BaseInfo.condition_user_battle_point = value; }
	}

	public NGuildWarState War_State
	{
		get { return m_WarState; }
		set { m_WarState = value; }
	}

	public List<NetGuildMemberInfo> Memebers
	{
		get { return new List<NetGuildMemberInfo>(_Members.Values); }
	}

	/// <summary> Grade of a member; anyone not listed counts as a normal member. </summary>
	public NGuildGrade GetGuildGrade(ulong user_seq)
	{
		NetGuildMemberInfo member;
		if (_Members.TryGetValue(user_seq, out member) && member != null)
			return member.guild_member_grade;
		return NGuildGrade.Normal;
	}

	/// <summary> Keeps the enemy troop the server showed for one gate. </summary>
	public void OnGuildWarCastleTroop(NGuildGate gate, NetCastleGateTroop troop)
	{
		m_CastleGateTroops[gate] = troop;
	}
}
