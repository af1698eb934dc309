/// <summary>
/// An item spent as material.
/// </summary>
public class NetUseMaterial
{
	public ulong ItemSeq;
	public uint UseCount;
}
