using System;

/// <summary>
/// A friend of the user.
/// </summary>
public class NetFriendInfo
{
	public string user_seq;
	public string nick_name;
	public uint user_exp;
	public uint master_card_index;
	public NFriendState state;
	public DateTime last_access_date;
	public DateTime last_send_honor_date;
}
