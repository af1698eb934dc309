/// <summary>
/// A card moved to another troop slot.
/// </summary>
public class NetTroopCardChange
{
	public ulong src_card_seq;
	public byte dest_troop_pos;
}
