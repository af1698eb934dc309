/// <summary>
/// Guild skill types numbered 0 to 7, Ad being zero; Max, 8, counts them.
/// </summary>
public enum NGuildSkillType
{
	Ad = 0,
	Armor = 1,
	CardChance = 2,
	GoldPersent = 3,
	Ap = 4,
	Resist = 5,
	ItemChance = 6,
	Life = 7,
	Max = 8,
}
