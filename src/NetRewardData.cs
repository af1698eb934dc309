using System;

/// <summary>
/// One reward given by the server.
/// </summary>
public class NetRewardData
{
	public NRewardWay RewardWay;
	public NRewardReposit RewardReposit;
	public uint RewardIndex;
	public ulong RewardGuid;
	public ushort RewardCount;
	public uint FinalCount;
	public NItemExpireType expireType;
	public DateTime expireDate;
	public byte is_lock;
}
