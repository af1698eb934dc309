using System;

/// <summary>
/// One mail of the post box, read from the server's post info: who sent it (a user, shown by
/// their master card, or the game, shown by a sprite per post type), its title and text, the
/// item attached, when it expires and whether it has been read.
/// </summary>
public class NPostInstance
{
	public ulong m_PostGuid;
	public NPostType m_PostType;
	// The post type's argument: achievement, product or card index, or a rank.
	public uint m_PostArg1;
	public ulong m_SenderSeq;
	public string m_PostSender;
	public int m_MasterCardIndex;
	public string m_PostTitle;
	public string m_PostMessage;
	public NItemInstance m_PostAttachItem;
	public DateTime m_PostExpireTime;
	public bool m_IsRead;

	public NPostInstance(NetPostInfo info)
	{
		m_PostGuid = info.post_seq;
		m_PostType = (NPostType)info.post_type;
		m_PostArg1 = info.post_arg1;
		m_SenderSeq = info.sender_seq;
		m_PostSender = info.sender_nick_name;
		m_MasterCardIndex = (int)info.sender_master_card_index;
		m_PostTitle = info.post_title;
		m_PostMessage = info.post_text;
		m_PostExpireTime = info.expire_date;
		m_IsRead = info.is_read;

		NItemData itemData = (info.item_index > 0 && NDataManager.sm_Instance != null) ? NDataManager.sm_Instance.FindItemData((int)info.item_index) : null;
		if (itemData != null)
		{
			m_PostAttachItem = new NItemInstance(itemData);
			m_PostAttachItem.m_ItemCount = (int)info.item_count;
		}
	}

	/// <summary> Sender icon of a mail from the game: one sprite per post type. </summary>
	public string PostSenderSprite
	{
		get { return string.Format("Post_Sender_{0}", m_PostType); }
	}
}
