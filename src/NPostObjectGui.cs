/*
 * Drives one row of the post list. Update_SetPostInst binds a post to the row's labels, icon,
 * unread mark and attached-item view, then starts a countdown coroutine. Each second the countdown
 * refreshes the expiry label, and once the post has expired it removes the row from the post box
 * grid and refreshes the new-post marks. Clicks on the row open a read dialog, toggle the post in
 * the post inventory's batch selection, or claim the attachment; choice-lottery attachments are
 * not claimed at once but handed to a picker dialog through the shared post inventory fields.
 * Clear drops the binding and stops the countdown, so a reused row keeps no old post or timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using GameLoad;

using UnityEngine;


public class NPostObjectGui : MonoBehaviour
{
	public NPostBoxGui			m_PostBoxGui;

	public UIButton				m_btnTake;

	public UISprite				m_spGmIcon;

	public NUpdateItemInfo		m_PostItem;

	public GameObject			m_UnReadMark;	

	/// <summary>
	/// The post this row shows. It is null until Update_SetPostInst binds one and again after
	/// Clear. The read and select handlers, and the choice-lottery branches of OnClick_Take, return
	/// early while it is null.
	/// </summary>
	NPostInstance				m_PostInstanace;

	public UILabel				m_txtHeader;
	public UILabel				m_txtSender;
	public UILabel				m_txtPostMessage;
	public UILabel				m_txtPostType;
	public UILabel				m_txtExpireTime;
	public UIToggle				m_Check;

	/// <summary>
	/// Asset path of the atlas prefab used for the sender icon when the post has no master card
	/// index; the sprite name then comes from the post itself.
	/// </summary>
	public string				m_CardAtlasPath;

	/// <summary>
	/// Handle of the running UpdateExpireTimer coroutine. Rebinding and Clear use it to stop the
	/// previous countdown before it writes a stale time or removes the row for an old post.
	/// </summary>
	private Coroutine			m_UpdateExpireTimerCo;

	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{

	}

	void OnDestroy()
	{

	}

	/// <summary>
	/// Blanks the labels and drops the post reference so a pooled entry shows nothing stale; the
	/// expiry coroutine is stopped as well.
	/// </summary>
	public void Clear()
	{
		if(m_UpdateExpireTimerCo != null)
		{
			StopCoroutine(m_UpdateExpireTimerCo);
			m_UpdateExpireTimerCo = null;
		}

		m_PostInstanace = null;

		if(m_txtExpireTime != null)
		{
			m_txtExpireTime.text = string.Empty;
		}

		if(m_txtSender != null)
		{
			m_txtSender.text = string.Empty;
		}

		if(m_txtHeader != null)
		{
			m_txtHeader.text = string.Empty;
		}

		if(m_UnReadMark != null)
		{
			m_UnReadMark.SetActive(false);
		}

		if(m_txtPostType != null)
		{
			m_txtPostType.text = string.Empty;
		}

		if(m_txtPostMessage != null)
		{
			m_txtPostMessage.text = string.Empty;
		}
	}

	//----------------------------------------------------------- buttons event

	public void OnClick_Take()
	{
		// Taking is ignored unless the post box screen exists. The attachment's item type picks
		// the path: card-choice and item-choice lotteries open a picker dialog, and every other
		// type is claimed straight away with a take packet.
		if(NPostBoxGui.sm_NPostBoxGui != null)
		{
			NItemType PostItemType = GetPostItemType();

			if(NItemType.ChoiceCardLottery == PostItemType || NItemType.PeriodChoiceCardLottery == PostItemType || 
				NItemType.AttendChoiceCardLottery == PostItemType)
			{
				if(m_PostInstanace == null)
					return;

				// Nothing is pushed while the card picker's static instance is non-null, so a
				// repeated click does not open a second picker on top of it.
				if(NPostHeroChoiceGui.sm_Instance != null)
					return;

				GameObject diaObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostHeroChoiceRootGui.prefab", CachingType.Mortality_LoadStep);
				NPostHeroChoiceGui postHeroChoiceGui = diaObj.GetComponent<NPostHeroChoiceGui>();
				if(postHeroChoiceGui != null && NPostInven.sm_Instance != null)
				{
					// If the inventory still holds a post from an earlier pick, the new picker is
					// flagged for recovery before that field is overwritten with this post.
					if(NPostInven.sm_Instance.m_PostInstanace != null)
						postHeroChoiceGui.m_bRecovery = true;
						
					// The picker is not given the post directly here. The post is stored in the
					// shared post inventory, both as the post to send and as the current post.
					NPostInven.sm_Instance.m_Send_TakeInstance = m_PostInstanace;
					NPostInven.sm_Instance.m_PostInstanace = m_PostInstanace;
				}
			}
			else if(NItemType.ChoiceItemLottery == PostItemType || NItemType.PeriodChoiceItemLottery == PostItemType)
			{
				if(m_PostInstanace == null)
					return;

				// Item-choice lotteries open the item picker the same way, but without the
				// recovery flag or the open-picker guard.
				GameObject diaObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostItemChoiceRootGui.prefab", CachingType.Mortality_LoadStep);
				NPostItemChoiceGui postItemChoiceGui = diaObj.GetComponent<NPostItemChoiceGui>();
				if(postItemChoiceGui != null && NPostInven.sm_Instance != null)
				{
					NPostInven.sm_Instance.m_Send_TakeInstance = m_PostInstanace;
					NPostInven.sm_Instance.m_PostInstanace = m_PostInstanace;
				}
			}
			else
			{
				// Any other attachment type, including NItemType.None when there is no attachment,
				// is sent as a take request at once.
				NPostInven.sm_Instance.SendPacket_TakePost(m_PostInstanace);
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////
	///
	/// update instance info 
	///
	/// <param name="postInst">postInst</param>
	///
	public IEnumerator Update_SetPostInst(NPostInstance postInst)
	{
		// Stops without yielding when there is no post or the data manager is absent, and leaves
		// the row's previous content as it was. No yield return follows, so everything up to
		// starting the countdown runs on the first step of the iterator.
		if(postInst == null || NDataManager.sm_Instance == null)
			yield break;

		m_PostInstanace = postInst;

		if(m_txtSender != null)
		{
			m_txtSender.gameObject.SetActive(true);
			m_txtSender.text = m_PostInstanace.m_PostSender;
		}

		if(m_txtHeader != null)
		{
			m_txtHeader.gameObject.SetActive(true);
			m_txtHeader.text = m_PostInstanace.m_PostTitle;
		}

		if(m_UnReadMark != null)
		{
			if(m_PostInstanace.m_IsRead == true)
				m_UnReadMark.SetActive(false);
			else
				m_UnReadMark.SetActive(true);
		}

		if(m_spGmIcon != null)
		{
			// A positive master card index shows that card's sprite from the card table. If no
			// card matches the index, the previous atlas and sprite stay. Otherwise the atlas is
			// loaded from m_CardAtlasPath and the sprite name comes from the post.
			if(m_PostInstanace.m_MasterCardIndex > 0)
			{
				if(NDataManager.sm_Instance != null)
				{
					NCardData postCardData = NDataManager.sm_Instance.FindCardData(m_PostInstanace.m_MasterCardIndex);
					if(postCardData != null)
					{
						m_spGmIcon.atlas = postCardData.GetCardAtlas();
						m_spGmIcon.spriteName = postCardData.GetCardSpriteName();
					}
				}
			}
			else
			{
				GameObject cardObj = AssetLoader.LoadAsset<GameObject>( m_CardAtlasPath, true, CachingType.Mortality_LoadStep);
				if(cardObj != null)
				{
					UIAtlas cardAtlas = cardObj.GetComponent<UIAtlas>();
					if(cardAtlas != null)
						m_spGmIcon.atlas = cardAtlas;
				}

				m_spGmIcon.spriteName = m_PostInstanace.PostSenderSprite;
			}
		}

		if(m_txtPostType != null)
		{
			// The localisation key is built from the post type's enum name; for example, an
			// Attendance post looks up Post_From_Attendance. The result then serves as a format
			// string whose {0} is filled per type below.
			string FormatStr = NUtil.Localize( string.Format( "Post_From_{0}", m_PostInstanace.m_PostType) );
			switch(m_PostInstanace.m_PostType)
			{
				case NPostType.None:
					{
						m_txtPostType.text = string.Empty;
					}
					break;
				case NPostType.Attendance:
					{
						m_txtPostType.text = string.Format(FormatStr, m_PostInstanace.m_PostArg1 );
					}
					break;
				case NPostType.Achievement:
					{
						// Achievement posts carry the achievement id in m_PostArg1. Entries with
						// m_UsePostFormat put the localised name into the format, others show the
						// name alone, and an unknown id leaves the label unchanged.
						NAchieveData achData = NDataManager.sm_Instance.FindAchieveDataMap( (int)m_PostInstanace.m_PostArg1 );
						if( achData != null )
						{
							if( achData.m_UsePostFormat == true )
							{
								m_txtPostType.text = string.Format(FormatStr, NUtil.Localize(achData.m_NameNs) );
							}
							else
							{
								m_txtPostType.text = NUtil.Localize(achData.m_NameNs);
							}
						}
					}
					break;
			   	case NPostType.Shop:
			   	case NPostType.CashShop:
			   		{
						// Shop and cash shop posts share this path, with the product id in
						// m_PostArg1; an unknown product leaves the label unchanged.
						NProductData shopProduct = NDataManager.sm_Instance.FindProductData( (int)m_PostInstanace.m_PostArg1 );
						if(shopProduct != null)
							m_txtPostType.text = string.Format(FormatStr, shopProduct.GetProductNameNS());
			   		}
			   		break;
			   	case NPostType.UserLevelup:
			   		{
						m_txtPostType.text = string.Format(FormatStr, m_PostInstanace.m_PostArg1);
			   		}
			   		break;
				case NPostType.CardMaxLevelFirst:
				case NPostType.CardMaxLevel:
			   		{
						// Max-level posts carry the card index in m_PostArg1; a card missing from
						// the table leaves the label unchanged.
						NCardData cardData = NDataManager.sm_Instance.FindCardData( (int)m_PostInstanace.m_PostArg1 );
						if(cardData != null)
							m_txtPostType.text = string.Format(FormatStr, cardData.GetCardNameNS());
					}
					break;
				default:
					{
						m_txtPostType.text = NUtil.Localize(FormatStr);
					}
					break;
			}
		}

		if(m_PostItem != null)
		{
			m_PostItem.Item_Inst = m_PostInstanace.m_PostAttachItem;	
		}

		if(m_txtPostMessage != null)
		{
			string message = string.Empty;
			// Plain posts and the two guild-leaving types show their own message text. Every other
			// type describes its attachment instead, and with no attachment the message is empty.
			if(m_PostInstanace.m_PostType == NPostType.None || m_PostInstanace.m_PostType == NPostType.GuildSecede || 
				m_PostInstanace.m_PostType == NPostType.GuildDeportation)
			{
				message = m_PostInstanace.m_PostMessage;
			}
			else
			{
				if(m_PostInstanace.m_PostAttachItem != null)
				{
					// Countable and wealth items show their stack count through the money
					// formatter; a count of 1500 is passed in as the string "1500". Any other item
					// is shown with a count of 1.
					bool IsCountItem = m_PostInstanace.m_PostAttachItem.IsCountItem() || m_PostInstanace.m_PostAttachItem.IsWealthItem();
					if(IsCountItem == true)
						message = string.Format(NUtil.Localize("Fomat_Post_002"), m_PostInstanace.m_PostAttachItem.GetItemName(), NUtil.GetMoneyString(m_PostInstanace.m_PostAttachItem.m_ItemCount.ToString()));
					else
						message = string.Format(NUtil.Localize("Fomat_Post_002"), m_PostInstanace.m_PostAttachItem.GetItemName(), 1);
				}
			}
	
			m_txtPostMessage.text = message;
		}

		// A countdown from an earlier binding is stopped first, so only one timer drives this row.
		if(m_UpdateExpireTimerCo != null)
		{
			StopCoroutine(m_UpdateExpireTimerCo);
			m_UpdateExpireTimerCo = null;
		}

		// StartCoroutine runs the timer up to its first yield immediately, so the expiry label is
		// filled before this method ends.
		m_UpdateExpireTimerCo = StartCoroutine(UpdateExpireTimer());
	}

	IEnumerator UpdateExpireTimer()
	{
		if(m_txtExpireTime == null || m_PostInstanace == null)
			yield break;

		string message = string.Empty;

		// DateTime.MinValue marks a post with no expiry. The label gets the unlimited-time text
		// and the coroutine ends without ticking.
		if(m_PostInstanace.m_PostExpireTime == DateTime.MinValue)
		{
			message = string.Format(NUtil.Localize("Label_Post_UnlimitTime"));
			m_txtExpireTime.text = message;

			yield break;
		}


		while(true)
		{
			// Server time is used when a session exists; local time is used only without one.
			DateTime curTime = DateTime.Now;
			if(NSession.sm_Session != null)
				curTime = NSession.sm_Session.GetServerTimeNow();

			// Once the expiry lies in the past, the inventory updates its expirations. The row's
			// transform is then removed from the post box, the grid is flagged to reposition, and
			// the box and lobby refresh their new marks before the coroutine ends.
			if(m_PostInstanace.m_PostExpireTime < curTime)
			{
				if(NPostInven.sm_Instance != null)
					NPostInven.sm_Instance.UpdateExpire();

				if(NPostBoxGui.sm_NPostBoxGui != null)
				{
					NPostBoxGui.sm_NPostBoxGui.RemoveChildGui( transform );
					if(NPostBoxGui.sm_NPostBoxGui.m_Grid != null)
						NPostBoxGui.sm_NPostBoxGui.m_Grid.repositionNow = true;

					NPostBoxGui.sm_NPostBoxGui.UpdateNewMark();
				}

				if(NSceneLobbyRootGui.sm_Instance != null)
					NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();

				yield break;
			}

			// Otherwise the remaining span is shown and the loop waits one second. For example, an
			// expiry of 10:00:00 at a current time of 09:58:30 passes a span of 1 minute 30
			// seconds to the encoder.
			TimeSpan span = m_PostInstanace.m_PostExpireTime - curTime;
			m_txtExpireTime.text = NEncoder.TimeToString(span);

			yield return new WaitForSeconds(1.0f);
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////
	///
	/// Method to align the position of label containing
	///
	public IEnumerator Resize_PostInfoText()
	{
		// Widths are read at the end of the frame, after text set earlier in that frame.
		yield return new WaitForEndOfFrame();

		if(m_txtSender.isActiveAndEnabled && m_txtHeader.isActiveAndEnabled)
		{
			GameObject goHolder = m_txtSender.transform.parent.gameObject;
			UIWidget wHolder = goHolder.GetComponent<UIWidget>();

			// The label is moved left by half the spare width of its parent widget. A 400-wide
			// holder and a 300-wide sender give distToClamp 100 and x = -50. The integer halving
			// happens before the float cast, so a gap of 101 also gives -50. With no spare width
			// the label stays where it is.
			int distToClamp = wHolder.width - m_txtSender.width;
			if(distToClamp > 0)
			{
				float fLocPosX = -(float)(distToClamp / 2);
				m_txtSender.transform.localPosition = new Vector3(fLocPosX, 0.0f, 0.0f);
			}

			// The header's centre goes after the sender: holder left edge, plus sender width, plus
			// half the header width. With a holder of 400, a sender of 100 and a header of 80,
			// that is -200 + 100 + 40 = -60.
			int locPos = -(wHolder.width / 2) + m_txtSender.width + m_txtHeader.width / 2;
			m_txtHeader.transform.localPosition = new Vector3(locPos, 0.0f, 0.0f);
		}
		else if(m_txtHeader.isActiveAndEnabled)
		{
			// Without an active sender, the header alone is shifted by the same half-gap rule.
			GameObject goHolder = m_txtHeader.transform.parent.gameObject;
			UIWidget wHolder = goHolder.GetComponent<UIWidget>();

			int distToClamp = wHolder.width - m_txtHeader.width;
			if(distToClamp > 0)
			{
				float fLocPosX = -(float)(distToClamp / 2);
				m_txtHeader.transform.localPosition = new Vector3(fLocPosX, 0.0f, 0.0f);
			}
		}

		if(m_txtPostMessage.isActiveAndEnabled)
		{
			GameObject goHolder = m_txtPostMessage.transform.parent.gameObject;
			UIWidget wHolder = goHolder.GetComponent<UIWidget>();

			int distToClamp = wHolder.width - m_txtPostMessage.width;
			if(distToClamp > 0)
			{
				float fLocPosX = -(float)(distToClamp / 2);
				m_txtPostMessage.transform.localPosition = new Vector3(fLocPosX, 0.0f, 0.0f);
			}
		}
	}

	public ulong GetPostGuid()
	{
		// A result of 0 means no post is bound.
		if(m_PostInstanace != null)
			return m_PostInstanace.m_PostGuid;

		return 0;
	}

	public NItemType GetPostItemType()
	{
		// Returns NItemType.None when there is no post or no attachment, and OnClick_Take treats
		// that as an ordinary take.
		if(m_PostInstanace != null && m_PostInstanace.m_PostAttachItem != null)
			return m_PostInstanace.m_PostAttachItem.GetItemType();

		return NItemType.None;
	}

	public void OnClick_ReadPost()
	{
		if(m_PostInstanace == null)
			return;

		List<ulong> PostList = new List<ulong>();
		PostList.Add( m_PostInstanace.m_PostGuid );

		if(NSession.sm_Session != null)
		{
			// The read request for this single id runs as a coroutine on the session object, not
			// on this row, so it does not depend on this row staying enabled.
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_PostRead( PostList.ToArray() ) );
		}

		GameObject diaObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostReadBoxPrefab.prefab", CachingType.Mortality_LoadStep);
		NPostReadMessage posReadGui = diaObj.GetComponent<NPostReadMessage>();
		if(posReadGui != null)
		{
			// The dialog receives the read flag from before this click. The local flag is set to
			// true only afterwards, and the inventory's new-post state is then refreshed.
			posReadGui.IsReadPost = m_PostInstanace.m_IsRead;
			posReadGui.UpdateSetPost(m_PostInstanace);
		}
		m_PostInstanace.m_IsRead = true;

		if(NPostInven.sm_Instance != null)
			NPostInven.sm_Instance.UpdateNewPostFromServer();
	}

	public void OnClick_PostSelect()
	{
		if(m_PostInstanace == null)
			return;

		// Keeps the inventory's batch list in step with this row's checkbox: a checked box adds
		// the post id and an unchecked one removes it.
		if(m_Check != null)
		{
			if(m_Check.value == true)
			{
				NPostInven.sm_Instance.AddTryPostGuidList(m_PostInstanace.m_PostGuid);
			}
			else
			{
				NPostInven.sm_Instance.RemoveTryPostGuidList(m_PostInstanace.m_PostGuid);
			}
		}
	}

	public void AddPostGuidList(bool b)
	{
		if(m_Check != null)
		{
			// The checkbox is written only when its value differs from b; this method does not
			// touch the inventory's guid list itself.
			if(m_Check.value != b)
			{
				m_Check.value = b;
			}
		}
	}
}
