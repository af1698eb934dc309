/// <summary> Animation play settings of the AI. </summary>
public static class AI
{
	/// <summary> Animator layer a state is played on (NAiBase.PlayAniState): High is the base layer, which every state uses. </summary>
	public static class PlayPriority
	{
		public const int High = 0;
	}
}
