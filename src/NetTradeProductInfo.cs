using System;

/// <summary>
/// An item on the trade market.
/// </summary>
public class NetTradeProductInfo
{
	public string ProductSeq;
	public NetItemInfo ItemInfo;
	public uint ProductPrice;
	public DateTime ExpireDate;
	public byte SalesCompleted;
}
