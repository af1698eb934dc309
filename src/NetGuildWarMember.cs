/// <summary>
/// A member's line in a guild war result.
/// </summary>
public class NetGuildWarMember
{
	public string nick_name;
	public int master_card_index;
	public ulong damage;
	public int rank;
	public uint reward_id;
	public byte is_get_reward;
}
