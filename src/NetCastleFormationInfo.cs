/// <summary>
/// The formations of the guild castle gates.
/// </summary>
public class NetCastleFormationInfo
{
	public byte formation_1;
	public byte formation_2;
	public byte formation_3;
	public byte formation_4;
	public byte fmt_14_level;
	public byte fmt_23_level;
	public byte fmt_32_level;
	public byte fmt_41_level;
}
