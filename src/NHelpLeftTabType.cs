/// <summary>
/// Help left tabs numbered 0 to 6, Skill first; Max, 7, counts them.
/// </summary>
public enum NHelpLeftTabType
{
	Skill = 0,
	Equip = 1,
	Tower = 2,
	Guild = 3,
	Emotion = 4,
	Buff = 5,
	RoadTrial = 6,
	Max = 7,
}
