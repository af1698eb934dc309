/// <summary>
/// Packet formats by implicit number: None 0, JSon 1, FlattBuffer 2.
/// </summary>
public enum NPacketType
{
	None,
	JSon,
	FlattBuffer
}
