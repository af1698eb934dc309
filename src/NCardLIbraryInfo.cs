/// <summary>
/// A card in the user's card library.
/// </summary>
public class NCardLIbraryInfo
{
	public uint card_index;
	public bool is_max_level;
}
