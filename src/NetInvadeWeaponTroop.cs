/// <summary>
/// Where a siege weapon stands in a troop.
/// </summary>
public class NetInvadeWeaponTroop
{
	public uint weapon_idx;
	public byte troop_num;
	public byte troop_slot;
}
