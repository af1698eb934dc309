/// <summary>
/// Guild laboratory kinds numbered 0 to 8, Castle first; Max, 9, counts them.
/// </summary>
public enum NGuildLaboratory
{
	Castle = 0,
	Training = 1,
	Shop = 2,
	Dungeon = 3,
	Skill = 4,
	Door = 5,
	Tower = 6,
	Wall = 7,
	Room = 8,
	Max = 9,
}
