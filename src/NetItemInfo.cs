using System;
using System.Collections.Generic;

/// <summary>
/// An item record on the wire.
/// </summary>
public class NetItemInfo
{
	public ulong card_seq;
	public ulong item_seq;
	public uint item_index;
	public uint item_enhance_point;
	public uint item_count;
	/// <summary>
	/// tradableCount is a byte (0 to 255), unlike the uint counts around it.
	/// </summary>
	public byte tradableCount;
	public uint item_amp_point;
	public DateTime reg_date;
	public DateTime expire_date;
	public NItemExpireType expire_type;
	public byte is_lock;
	public byte item_rand_amp;
	public List<NetItemBuffInfo> buffs;
}
