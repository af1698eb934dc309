/*
 * Holds one queued request's payload, packet name, target URL and response callback.
 */
using FlatBuffers;

public class FBSender : ISender
{

	public byte[] SendData;
	public string PacketName;
	public string HostUrl;

	public System.Action<byte[]> RecvHandler;
}
