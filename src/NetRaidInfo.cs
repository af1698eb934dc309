using System;

/// <summary>
/// A raid boss and its state.
/// </summary>
public class NetRaidInfo
{
	public ulong RaidSeq;
	public uint RaidIdx;
	public int RaidLevel;
	public uint CurHP;
	public uint MaxHP;
	public byte AttackCount;
	public RaidProgress IsProgress;
	public bool CanRecvReward;
	public DateTime StartDateTime;
	public DateTime EndDateTime;
}
