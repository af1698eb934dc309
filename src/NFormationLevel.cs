/// <summary>
/// Formation levels by formation.
/// </summary>
public class NFormationLevel
{
	public int Formation_14;
	public int Formation_23;
	public int Formation_32;
	public int Formation_41;
}
