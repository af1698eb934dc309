/// <summary> Monster kinds as the troop tables class them (the class recorded per kill). </summary>
public static class NMonsterManager
{
	public enum MONSTER_TYPE
	{
		Normal = 0,
		Boss = 1,
	}
}
