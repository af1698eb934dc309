using System;

/// <summary>
/// A post (mail) of the user.
/// </summary>
public class NetPostInfo
{
	public ulong post_seq;
	public int post_type;
	public uint post_arg1;
	public ulong sender_seq;
	public string sender_nick_name;
	public uint sender_master_card_index;
	public string post_title;
	public string post_text;
	public DateTime expire_date;
	public bool is_read;
	public uint item_index;
	public uint item_count;
}
