/// <summary>
/// The badge shown on a cash shop product.
/// </summary>
public class NetCashProductMarkInfo
{
	public int shop_index;
	public int mark;
}
