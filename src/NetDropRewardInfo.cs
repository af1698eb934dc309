using System.Collections.Generic;

/// <summary>
/// What a stage may drop.
/// </summary>
public class NetDropRewardInfo
{
	public List<uint> drop_card_indices;
	public List<uint> drop_item_indices;
	public bool is_drop_gold;
	public bool is_drop_ruby;
}
