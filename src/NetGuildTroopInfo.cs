/// <summary>
/// A card sent to or taken back from a guild troop.
/// </summary>
public class NetGuildTroopInfo
{
}
