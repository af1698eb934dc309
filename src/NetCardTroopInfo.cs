/// <summary>
/// Where a card stands in a troop.
/// </summary>
public class NetCardTroopInfo
{
	public TroopType troop_type;
	public NTroopsNo troop_no;
	public byte troop_slot;

	public NetCardTroopInfo() { }

	public NetCardTroopInfo(NetCardTroopInfo src)
	{
		troop_type = src.troop_type;
		troop_no = src.troop_no;
		troop_slot = src.troop_slot;
	}
}
