/// <summary>
/// A guild castle as the server describes it.
/// </summary>
public class NetGuildCastleInfo
{
}
