/// <summary>
/// The story slots of the user.
/// </summary>
public class NetStoryInfo
{
	public int slot1;
	public int slot2;
	public int slot3;
	public int slot4;
	public int slot5;
	public int slot6;
	public int slot7;
	public int slot8;
	public int slot9;
	public int slot10;
}
