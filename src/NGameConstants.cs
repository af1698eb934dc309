/// <summary> Game-wide constants shared with the server. </summary>
public static class NGameConstants
{
	/// <summary> Class of a monster in a troop: 0 plain monster, 1 boss (the kill counter's card_class). </summary>
	public enum eCharacterMonsterClass
	{
		CHARACTER_MONSTER_CLASS_MONSTER = 0,
		CHARACTER_MONSTER_CLASS_BOSS = 1,
	}
}
