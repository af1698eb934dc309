using System;

/// <summary>
/// A shop product's buy count and cool time.
/// </summary>
public class NetShopInfo
{
	public int ProductId;
	public int BuyCount;
	public DateTime StartCooltime;
}
