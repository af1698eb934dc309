/// <summary> Class of a card in a troop (the troop's class list): 1 is the boss. </summary>
public enum NCardTrait
{
	Normal = 0,
	SuperBoss = 1,
}
