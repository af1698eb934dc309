/// <summary>
/// A tutorial and how far the user got in it.
/// </summary>
public class NetTutorialInfo
{
	public uint TutorialIndex;
	public NTutorialState TutorialState;
}
