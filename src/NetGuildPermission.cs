/// <summary>
/// What the guild lets its non-master members do.
/// </summary>
public class NetGuildPermission
{
	public bool deportation;
	public bool joincondition;
	public bool join;
	public bool sendtroop;
	public bool laboratory;
	public bool dungeon;
	public bool notice;
	public bool gold;
}
