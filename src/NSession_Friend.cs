/*
 * Sends friend, roulette, honor, visit and friendly-match requests to the web server and applies
 * each reply to shared client singletons. Every coroutine builds a WebPacket request, fills its
 * SendPacket fields, calls Send with a success delegate, and yields once. The two card queries
 * also pass a failure delegate. The coroutine does not wait for the reply, so all state changes
 * happen in the delegate, which reads sendPacket.RecvPacket. The delegates update lists held by
 * NFriendInven, NVisitInven and NChallengeInven, then redraw whichever GUI singletons currently
 * exist. Local friend entries are matched on friend_id with exact ordinal string comparison.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

public partial class NSession : MonoBehaviour
{
    /// <summary>
    /// Asks the server for a roulette result and stores the returned event info in NEventInven
    /// before redrawing the event dialog, so the dialog shows the new data.
    /// </summary>
    public System.Collections.IEnumerator Process_EventRoulette(NEventRouletteGui eventRouletteGui)
    {
		WebPacket.EventRoulette sendPacket = new WebPacket.EventRoulette();

		sendPacket.Send(delegate()
		{
			WebPacket.EventRoulette.Response recvPacket = sendPacket.RecvPacket;

			if (NEventInven.sm_Instance != null)
			{
				NEventInven.sm_Instance.SetEventInfo(recvPacket.netEventInfo);
			}

			if (NEventDlg.sm_Instance != null)
			{
				NEventDlg.sm_Instance.UpdateGui();
			}
		});

        // Yields a single frame and ends; the reply is handled whenever Send invokes the delegate,
        // not by this coroutine.
        yield return null;
    }

	#region Friend List
	/// <summary>
	/// Loads the game-friend list and leaves parsing to NFriendInven; if that singleton does not
	/// exist, the reply is dropped.
	/// </summary>
	public IEnumerator Process_FriendList()
	{
		WebPacket.FriendList sendPacket = new WebPacket.FriendList();

		sendPacket.Send(delegate()
		{
			if (NFriendInven.sm_Instance != null)
			{
				NFriendInven.sm_Instance.RecvPacket_FriendList(sendPacket.RecvPacket);
			}
		});

		yield return null;
	}
	
	/// <summary>
	/// Loads the friend requests the player has received and hands the reply to NFriendInven when
	/// it exists.
	/// </summary>
	public IEnumerator Process_FriendRequestRecvList()
	{
		WebPacket.FriendRequestRecvList sendPacket = new WebPacket.FriendRequestRecvList();
		sendPacket.Send(delegate()
		{
			if (NFriendInven.sm_Instance != null)
			{
				NFriendInven.sm_Instance.RecvPacket_FriendRequestRecvList(sendPacket.RecvPacket);
			}
		});
		
		yield return null;
	}
	
	/// <summary>
	/// Loads the friend requests the player has sent and hands the reply to NFriendInven when it
	/// exists.
	/// </summary>
	public IEnumerator Process_FriendRequestSendList()
	{
		WebPacket.FriendRequestSendList sendPacket = new WebPacket.FriendRequestSendList();
		sendPacket.Send(delegate()
		{
			if (NFriendInven.sm_Instance != null)
			{
				NFriendInven.sm_Instance.RecvPacket_FriendRequestSendList(sendPacket.RecvPacket);
			}			
		});

		yield return null;
	}
	
	/// <summary>
	/// Passes the recommended-user reply straight to NFriendInven.RecvPacket_FriendRecommendList.
	/// </summary>
	public IEnumerator Process_FriendRecommendList()
	{
		WebPacket.FriendRecommendList sendPacket = new WebPacket.FriendRecommendList();
		sendPacket.Send(delegate()
		{
			NFriendInven.sm_Instance.RecvPacket_FriendRecommendList(sendPacket.RecvPacket);
		});

		yield return null;
	}
	#endregion

	#region Friend Cotrol
	public IEnumerator Process_FriendDelete(string friend_id)
	{
		WebPacket.FriendDelete sendPacket = new WebPacket.FriendDelete();
		// The request carries a numeric sequence converted with NEncoder.StrToULong, while the
		// reply handler keeps using the original string to find the local entry.
		sendPacket.SendPacket.friend_seq = NEncoder.StrToULong(friend_id);

		sendPacket.Send(delegate()
		{
			List<NFriendInstance> gameFriendUserList = NFriendInven.sm_Instance.m_GameFriendDictionary;
			// Only the first entry whose friend_id matches is removed. If the friend is not
			// cached, nothing is removed, but the game-friend view is still refreshed.
			NFriendInstance friendInfo = gameFriendUserList.Find(delegate(NFriendInstance f) { return string.Equals(f.friend_id, friend_id); });
			if (friendInfo != null)
			{			
				gameFriendUserList.Remove(friendInfo);
			}

			if (NSceneFriendRootGui.sm_Instance != null)
			{
				NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.GameFriend);
			}
		});

		yield return null;

	}

	public IEnumerator Process_FriendInviteSend(string friend_id, string user_nick = "")
	{
		WebPacket.FriendInviteSend sendPacket = new WebPacket.FriendInviteSend();
		sendPacket.SendPacket.friend_seq = NEncoder.StrToULong(friend_id);

		sendPacket.Send(delegate()
		{
			List<NFriendInstance> recommendUserList = NFriendInven.sm_Instance.m_RecommendFriendDictionary;
			NFriendInstance friendInfo = recommendUserList.Find(delegate(NFriendInstance f) { return string.Equals(f.friend_id, friend_id); });
			// The name shown in the success notice comes from the first source that has one: the
			// recommend-list entry, then user_nick, then the visited user's nickname when its
			// user_seq equals friend_id. If none applies, no notice opens. For example, with no
			// recommend entry and user_nick "Ace", the notice shows "Ace".
			if (friendInfo != null)
			{
				if (NFriendInven.sm_Instance.m_RequestSendFriendDictionary != null)
				{
					// The same NFriendInstance is added to the sent-request list before it leaves
					// the recommend list, so both views redraw below with the moved entry.
					NFriendInven.sm_Instance.m_RequestSendFriendDictionary.Add(friendInfo);
				}

				string notice = string.Format(NUtil.Localize("Message_Friend_Invite_Success"), friendInfo.friend_name);
				NNotice.OpenNotice(notice);

				recommendUserList.Remove(friendInfo);
			}
			else if (!string.IsNullOrEmpty(user_nick))
			{
				string notice = string.Format(NUtil.Localize("Message_Friend_Invite_Success"), user_nick);
				NNotice.OpenNotice(notice);
			}
			else if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null
				&& string.Compare(NVisitInven.sm_Instance.m_FriendInfo.user_seq, friend_id) == 0)
			{
				string notice = string.Format(NUtil.Localize("Message_Friend_Invite_Success"), NVisitInven.sm_Instance.m_FriendInfo.nick_name);
				NNotice.OpenNotice(notice);
			}

			if (NSceneFriendRootGui.sm_Instance != null)
			{
				NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.Recommend);
				NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.RequestSend);
			}

			if (NSceneVisitRootGui.sm_Instance != null)
			{
				// The visit screen is set to SendRequest whether or not a local entry matched.
				NSceneVisitRootGui.sm_Instance.UpdateFriendState(NFriendState.SendRequest);
			}

			if (NGuildMemberFrameGui.sm_Instance)
			{
				NGuildMemberFrameGui.sm_Instance.UpdateGuildMemberFrameGui();
			}
		});

		yield return null;
	}

	public IEnumerator Process_FriendInviteAccept(string friend_id)
	{
		WebPacket.FriendInviteAccept sendPacket = new WebPacket.FriendInviteAccept();
		sendPacket.SendPacket.friend_seq = NEncoder.StrToULong(friend_id);

		sendPacket.Send(delegate()
		{
			List<NFriendInstance> requestUserList = NFriendInven.sm_Instance.m_RequestRecvFriendDictionary;
			if (requestUserList != null)
			{
				NFriendInstance friendInfo = requestUserList.Find(delegate(NFriendInstance f) { return string.Equals(f.friend_id, friend_id); });
				if (friendInfo != null)
				{
					// Builds a NetFriendInfo from the pending request, so AddFriendInst can create
					// the game-friend entry without another list request.
					NetFriendInfo friend = new NetFriendInfo();
					friend.user_seq = friendInfo.friend_id;
					friend.nick_name = friendInfo.friend_name;
					friend.user_exp = friendInfo.friend_user_exp;
					friend.master_card_index = (uint)friendInfo.friend_leader;
					friend.last_access_date = friendInfo.friend_last_access_time;
					// The honor send date starts at DateTime.MinValue, the earliest representable
					// date, because this entry has no send time from the server.
					friend.last_send_honor_date = DateTime.MinValue;
					friend.state = NFriendState.Friend;
					NFriendInven.sm_Instance.AddFriendInst(friend, FriendListType.GameFriend);
					friend = null;

					// The request is removed only after the friend entry is added, and only when
					// it was found. A missing request leaves both lists unchanged.
					requestUserList.Remove(friendInfo);
				}
			}

			if (NSceneFriendRootGui.sm_Instance != null)
			{
				NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.RequestRecv);
				NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.GameFriend);
			}

			if (NSceneFriendRootGui.sm_Instance != null)
			{
				// After both lists redraw, this also resets the last update time of the
				// game-friend list in NSceneFriendRootGui.
				NSceneFriendRootGui.sm_Instance.ResetLastUpdateTime(FriendListType.GameFriend);
			}
		});

		yield return null;		
	}

	/// <summary>
	/// Rejects a received request. The matching entry is removed from the received list, and that
	/// list is redrawn.
	/// </summary>
	public IEnumerator Process_FriendInviteReject(string friend_id)
	{
		WebPacket.FriendInviteReject sendPacket = new WebPacket.FriendInviteReject();
		sendPacket.SendPacket.friend_seq = NEncoder.StrToULong(friend_id);

		sendPacket.Send(delegate()
		{
			List<NFriendInstance> requestUserList = NFriendInven.sm_Instance.m_RequestRecvFriendDictionary;
			NFriendInstance friendInfo = requestUserList.Find(delegate(NFriendInstance f) { return string.Equals(f.friend_id, friend_id); });
			if (friendInfo != null)
			{
				requestUserList.Remove(friendInfo);
			}

			if (NSceneFriendRootGui.sm_Instance != null)
			{
				NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.RequestRecv);
			}
		});

		yield return null;
	}

	/// <summary>
	/// Cancels a request the player sent. The matching entry is removed from the sent list, and
	/// that list is redrawn.
	/// </summary>
	public IEnumerator Process_FriendInviteCancel(string friend_id)
	{
		WebPacket.FriendInviteCancel sendPacket = new WebPacket.FriendInviteCancel();
		sendPacket.SendPacket.friend_seq = NEncoder.StrToULong(friend_id);
		
		sendPacket.Send(delegate()
		{
			List<NFriendInstance> requestUserList = NFriendInven.sm_Instance.m_RequestSendFriendDictionary;
			NFriendInstance friendInfo = requestUserList.Find(delegate(NFriendInstance f) { return string.Equals(f.friend_id, friend_id); });
			if (friendInfo != null)
			{
				requestUserList.Remove(friendInfo);
			}

			if (NSceneFriendRootGui.sm_Instance != null)
			{
				NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.RequestSend);
			}
		});
		
		yield return null;
	}
	#endregion

	#region Friend Search
	/// <summary>
	/// Searches by nickname and hands the reply to NFriendInven.RecvPacket_FriendSearch.
	/// </summary>
	public IEnumerator Process_FriendSearch(string nickname)
	{
		WebPacket.FriendSearch sendPacket = new WebPacket.FriendSearch();
		sendPacket.SendPacket.friend_nickname = nickname;
		sendPacket.Send(delegate()
		{
			NFriendInven.sm_Instance.RecvPacket_FriendSearch(sendPacket.RecvPacket);
		});

		yield return null;
	}
	#endregion

	#region Friend Honor
	/// <summary>
	/// Sends honor to one friend. Unlike the delete and invite requests, friend_seq takes the
	/// string ID unchanged. When bSerial is true, UpdateAllSendHonor is also called after this
	/// reply is applied.
	/// </summary>
	public IEnumerator Process_FriendSendHonor(string friend_id, bool bSerial = false)
	{
		WebPacket.FriendSendHonor sendPacket = new WebPacket.FriendSendHonor();
		sendPacket.SendPacket.friend_seq = friend_id;
		
		sendPacket.Send(delegate()
		{
			WebPacket.FriendSendHonor.Response recvPacket = sendPacket.RecvPacket;

			// local data set
			if (recvPacket != null)
                NUserInstance.sm_Instance.Honor = recvPacket.myHonor;

			if (NPanelTopMenu.sm_Instance != null)
			{
				NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
			}

			List<NFriendInstance> gameFriendUserList = NFriendInven.sm_Instance.m_GameFriendDictionary;
			NFriendInstance friendInfo = gameFriendUserList.Find(delegate(NFriendInstance f) { return string.Equals(f.friend_id, friend_id); });
			if (friendInfo != null)
			{
				// The cached friend's send time comes from the session's server clock, while the
				// visit screen and NVisitInven take recvPacket.sendTime. All three change only
				// when the friend is in the cached game-friend list.
				friendInfo.friend_send_coin_time = sm_Session.GetServerTimeNow();
				if (NSceneFriendRootGui.sm_Instance != null)
				{
					NSceneFriendRootGui.sm_Instance.UpdaeFriendInfo(FriendListType.GameFriend, friendInfo);
				}

				if (NSceneVisitRootGui.sm_Instance != null)
					NSceneVisitRootGui.sm_Instance.UpdateHonorTime(recvPacket.sendTime);

				if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null)
					NVisitInven.sm_Instance.m_FriendInfo.last_send_honor_date = recvPacket.sendTime;
			}

			if (NSceneFriendRootGui.sm_Instance != null && bSerial == true)
			{
				NSceneFriendRootGui.sm_Instance.UpdateAllSendHonor();
			}
		});
		
		yield return null;
	}
	#endregion

	#region friend Troop
	/// <summary>
	/// Fetches a friend's card inventory for the hero visit. The reply replaces NVisitInven's troop
	/// contents, then the next stage is set to SceneStage_VisitHero and loaded. Clearing first
	/// keeps cards from a previously visited friend out of the placement.
	/// </summary>
	public IEnumerator Process_FriendCardInvenInfo(string friend_id)
	{
		WebPacket.FriendCardInvenInfo sendPacket = new WebPacket.FriendCardInvenInfo();
		sendPacket.SendPacket.friend_seq = friend_id;

		sendPacket.Send(delegate()
		{
            WebPacket.FriendCardInvenInfo.Response recvPacket = sendPacket.RecvPacket;

			NVisitInven.sm_Instance.TroopDic.Clear();
			NVisitInven.sm_Instance.TroopDic.PlacementCard(recvPacket.card_list.ToArray());
			if (sm_Session != null) sm_Session.ToSceneStage = NSceneStage.SceneStage_VisitHero;
			if (NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.LoadToSceneStage();
			}
		} , delegate()
        {
            // The failure delegate only logs "Faild Request" to the cheat chat when that manager
            // exists, because nothing was changed before the failure.
            if (NCheatManager.sm_Instance != null)
				NCheatManager.sm_Instance.CheatLogChat("Faild Request", "CommanderBot");
        });
		
		yield return null;
	}
	
	public IEnumerator Process_FriendCardDetailInfo(string friend_id, ulong card_seq)
	{
		WebPacket.FriendCardDetailInfo sendPacket = new WebPacket.FriendCardDetailInfo();
		sendPacket.SendPacket.friend_seq = friend_id;
		sendPacket.SendPacket.card_seq = card_seq;

		sendPacket.Send(delegate()
		{
            WebPacket.FriendCardDetailInfo.Response recvPacket = sendPacket.RecvPacket;
			NCardInstance cardInst = NVisitInven.sm_Instance.TroopDic.FindCardInst(card_seq);
			if( cardInst != null )
			{
				// The new item and skill lists are stored in BaseInfo before BuildEquipItem and
				// BuildSkillInstance run. A card_seq that is not in the visited troop skips the
				// update, but the detail view still redraws.
				cardInst.DirtyFlag = false;
				cardInst.BaseInfo.equip_items = NItemInfo.ConverToNItemInfoList(recvPacket.items);
				cardInst.BaseInfo.card_skill_info = NCardSkillInfo.ConvertToList(recvPacket.skills);
				cardInst.BuildEquipItem();
				cardInst.BuildSkillInstance();
			}

			if (NSceneVisitHeroRootGui.sm_Instance != null)
			{
				NSceneVisitHeroRootGui.sm_Instance.UpdateDetailPlayer();
			}

		}, delegate()
        {
            if (NCheatManager.sm_Instance != null)
				NCheatManager.sm_Instance.CheatLogChat("Faild Request", "CommanderBot");
        });
		
		yield return null;
	}
	#endregion

	#region Friendly Match
	public IEnumerator Process_FriendlyMatch(NetFriendInfo friendInfo)
    {
		WebPacket.FriendlyMatch sendPacekt = new WebPacket.FriendlyMatch();
		sendPacekt.SendPacket.user_seq = friendInfo.user_seq;
		sendPacekt.SendPacket.nickname = friendInfo.nick_name;
		// The request always asks for the friend's PvP troop.
		sendPacekt.SendPacket.troop_type = TroopType.Troop_Pvp;

		sendPacekt.Send(delegate()
		{
			WebPacket.FriendlyMatch.Response recvPacket = sendPacekt.RecvPacket;

			if (recvPacket.friendInfo != null)
            {
                NCardData CardData = NDataManager.sm_Instance.FindCardData(recvPacket.friendInfo.master_card_index);
                if( CardData != null )
                {
                    NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst = new NCardInstance(CardData);    
                }
				// Sequence, nickname and experience come from the friendInfo argument, not the
				// reply, and PvP points are fixed at 0. The master card, skills and formation come
				// from the reply. Convert.ToUInt64 throws a FormatException if user_seq is not
				// numeric.
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_Seq = Convert.ToUInt64(friendInfo.user_seq);
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_NickName = friendInfo.nick_name;
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_UserExp = (int)friendInfo.user_exp;
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_GuildSkillInfoList = recvPacket.rivalGuildSkillInfoList;
                NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_UserSkill = recvPacket.rivalUserSkill;
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_PvpPoint = 0;

				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_FormationType = recvPacket.fmt;
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_FormationLevel = recvPacket.fmt_lv;
			}

            /// 동료 용병 정보...
            if (recvPacket.CardList != null)
            {
                // The troop must be placed before the item loop, because each item finds its card
                // by card_seq in this troop. An item whose card is not placed is skipped.
                NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.Clear();
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.PlacementCard(recvPacket.CardList);
            }

            /// 아이템 정보.........
            if (recvPacket.ItemList != null)
            {
                foreach (NetItemInfo netItemInfo in recvPacket.ItemList)
                {
                    if (netItemInfo == null) continue;
                    NCardInstance cardInst = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.FindCardInst(netItemInfo.card_seq);
                    if (cardInst != null)
                    {
                        cardInst.EquipItem(NItemInfo.ConverToNItemInfo(netItemInfo));
                    }
                }   
            }

			// The PvP stage starts only after the enemy info, troop and items are filled in.
			NStageInstance.sm_Instance.OnProcess_PvpStart();
		   
		});

        yield return null;
	}
	#endregion
}
