/// <summary>
/// The price to take off an item, by grade.
/// </summary>
public class NPriceItemUnEquip
{
	public int m_Grade;
	public WealthType m_Type;
	public int m_Price;
}
