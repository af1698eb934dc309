/// <summary>
/// Guild skill states Normal 0 and Research 1; Max, 2, counts them.
/// </summary>
public enum NGuildSkillState
{
	Normal = 0,
	Research = 1,
	Max = 2,
}
