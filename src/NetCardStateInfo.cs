/// <summary>
/// A card's hp and mana left, in percent.
/// </summary>
public class NetCardStateInfo
{
	public ulong cardSeq;
	public byte cardHpRate;
	public byte cardMpRate;
}
