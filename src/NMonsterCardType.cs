/// <summary> Class of a killed card in a troop (the kill counter's card_class): 0 monster, 1 boss, 2 hero. </summary>
public enum NMonsterCardType : byte
{
	MONSTER = 0,
	BOSS = 1,
	HERO = 2,
}
