/// <summary>
/// A random buff rolled on an item.
/// </summary>
public class NetItemBuffInfo
{
	public int buffIdx;

	public NetItemBuffInfo() { }

	public NetItemBuffInfo(NetItemBuffInfo src)
	{
		buffIdx = src.buffIdx;
	}
}
