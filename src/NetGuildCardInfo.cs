/// <summary>
/// A card another guild member sent to a troop.
/// </summary>
public class NetGuildCardInfo
{
	public ulong user_seq;
	public string nick_name;
	public ulong card_seq;
	public uint card_index;
	public uint card_exp;
	public uint card_enhance_point;
	public byte troop_num;
	public byte troop_slot_pos;
}
