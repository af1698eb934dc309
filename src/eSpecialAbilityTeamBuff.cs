/// <summary>
/// Team buff slot of a formation: FindFormationSkillData gives slots 1 and 2 the front group's
/// skill and the other slots the second skill.
/// </summary>
public enum eSpecialAbilityTeamBuff : byte
{
	FORMATION_INC_LIFE = 1,
	FORMATION_INC_DEF = 2,
	FORMATION_INC_MAGIC_DEF = 3,
	FORMATION_INC_POWER = 4,
	FORMATION_INC_MAGIC_POWER = 5,
}
