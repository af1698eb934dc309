/// <summary>
/// Sale limits of a cash shop product.
/// </summary>
public class NetCashProductInfo
{
	public int shop_index;
	public int sell_restrict;
	public int sell_restrict_cnt;
}
