/// <summary>
/// Two chat server kinds: Normal, which is the zero default, and Guild as 1.
/// </summary>
public enum NChatServerType
{
	Normal = 0,
	Guild = 1,
}
