/// <summary>
/// The troop standing at a guild castle gate.
/// </summary>
public class NetCastleGateTroop
{
}
