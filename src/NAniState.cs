/// <summary> Values of the animator's "stand" parameter (NAiBase.AniState_Stand): 1 is the idle stand. </summary>
public static class NAniState
{
	public const int Idle1 = 1;
}
