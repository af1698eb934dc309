/// <summary>
/// Client policy values of the table.
/// </summary>
public class NPolicyData
{
	public int m_Visible;
	public float m_SpeedCheckTime;
}
