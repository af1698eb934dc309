/// <summary>
/// Help top tabs numbered 0 to 13; None is -1, so a zeroed value means Skill_Help_01, not None.
/// </summary>
public enum NHelpTopTabType
{
	None = -1,
	Skill_Help_01 = 0,
	Skill_Help_02 = 1,
	Equip_Help_01 = 2,
	Equip_Help_02 = 3,
	Equip_Help_03 = 4,
	Tower = 5,
	Guild_Help_01 = 6,
	Guild_Help_02 = 7,
	Guild_Help_03 = 8,
	Emotion = 9,
	Buff_Help_01 = 10,
	Buff_Help_02 = 11,
	RoadTrial_Help_01 = 12,
	RoadTrial_Help_02 = 13
}
