/// <summary>
/// A siege weapon of the user.
/// </summary>
public class NetInvadeWeapon
{
	public uint weapon_idx;
	public int lv;
	public byte enhance;
	public byte evolve;
}
