/// <summary> Card creatures by their class in a troop (the kill counter's card_class). </summary>
public static class CardCreature
{
	public enum Creature_Index
	{
		Normal = 0,
		Boss1 = 1,
	}
}
