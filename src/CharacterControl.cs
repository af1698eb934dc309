/// <summary> Character animation settings. </summary>
public static class CharacterControl
{
	/// <summary> Values of the animator's "stand" parameter: 1 is the idle stand. </summary>
	public enum AniType : byte
	{
		typeStartIdle = 1,
	}

	/// <summary> Animator layer a state is played on (NAiBase.PlayAniState): STAY is the base layer. </summary>
	public static class StateSection
	{
		public const int STAY = 0;
	}
}
