/// <summary>
/// A value the server keeps for the client.
/// </summary>
public class NetSaveData
{
	public NSaveData type;
	public byte data;
}
