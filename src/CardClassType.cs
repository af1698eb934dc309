/// <summary> Troop class ids, as NGameManager.GetPlayerByClass takes them: 1 is the boss. </summary>
public static class CardClassType
{
	public const int Special = 1;
}
