/// <summary>
/// The formations chosen for each troop and their levels.
/// </summary>
public class NetTroopsDisposition
{
	public byte formation_1;
	public byte formation_2;
	public byte formation_3;
	public byte formation_pvp;
	public byte formation_raid;
	public byte formation_death;
	public byte formation_roadTrial;
	public byte formation_invade_1;
	public byte formation_invade_2;
	public byte formation_invade_3;
	public byte fmt_14_level;
	public byte fmt_23_level;
	public byte fmt_32_level;
	public byte fmt_41_level;
}
