/// <summary>
/// A string of the temporary string table.
/// </summary>
public class TempStringData
{
	public int m_Index;
	public string m_StringData;
}
