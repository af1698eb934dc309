using System.Collections.Generic;

/// <summary>
/// A quest and the talk choices made in it.
/// </summary>
public class NetQuestInfo
{
	public int quest_index;
	public bool quest_done;
	public int selecte_reward_index;
	public List<NetQuestSelectElement> quest_select_list;
}
