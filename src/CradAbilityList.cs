/// <summary>
/// A card ability row of the table.
/// </summary>
public class CradAbilityList
{
	public int idx;
	public int group;
	public int cardKind;
	public int abilityIdx;
}
