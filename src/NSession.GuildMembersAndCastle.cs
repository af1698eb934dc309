/*
 * Sends guild, guild-join and castle-troop requests to the server and applies each reply to the
 * client's shared singletons. Every coroutine builds a WebPacket request, fills its SendPacket
 * fields and calls Send with a delegate that reads sender.RecvPacket. That delegate is where all
 * state changes happen; the coroutine itself yields one frame and ends without waiting for the
 * reply. Reply handlers write into NGuildInven, NUserInstance and NCardTroopInven, then refresh
 * whichever GUI singletons currently exist. Some handlers start further requests on sm_Session,
 * such as castle info after a troop change or the war info after a war state change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json;
using Facebook.Unity;
using SA.Common.Pattern;

public partial class NSession : MonoBehaviour
{
	#region - 공통

	/// <summary>
	/// 길드찾기 요청 결과 처리
	/// </summary>
	/// <param name="find_name"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildSearch(string find_name)
	{
		WebPacket.GuildSearch sender = new WebPacket.GuildSearch();
		sender.SendPacket.guild_name = find_name;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;
				// Only the inventory is updated when it exists; the recommend and find GUIs are
				// refreshed inside this check, so neither refreshes when NGuildInven.sm_Instance
				// is null.
				if( NGuildInven.sm_Instance != null )
				{
					// 검색된 결과 정보 처리
					NGuildInven.sm_Instance.SearchInfo = 0;
					// SearchInfo was zeroed just above, so a reply without a guild, or with
					// guild_seq 0, leaves it at 0 rather than at the previous search's result. For
					// example, a previous hit of 15 followed by an empty reply gives 0.
					if (recv.guild_info != null && recv.guild_info.guild_seq > 0)
					{
						NGuildInven.sm_Instance.SearchInfo = Convert.ToUInt64(recv.guild_info.guild_seq);
						NGuildInven.sm_Instance.Push_GuildInfo(recv.guild_info);
					}
					if (NGuildRecommendFrameGui.sm_Instance != null)
						NGuildRecommendFrameGui.sm_Instance.UpRecommendFrameGui();
					if (NGuildFindFrameGui.sm_Instance != null)
						NGuildFindFrameGui.sm_Instance.UpdateGuildFindFrameGui();
				}
			});

		yield return null;
	}

	/// <summary>
	/// 길드 추천 목록 요청 결과 처리
	/// </summary>
	/// <returns></returns>
	public IEnumerator Process_GuildRecommendList()
	{
		WebPacket.GuildRecommendList sender = new WebPacket.GuildRecommendList();
		sender.Send(
			delegate
			{
				// 결과 값 처리
				var recv = sender.RecvPacket;
				if (NGuildInven.sm_Instance != null && recv.guild_list != null )
				{
					// The same server list feeds two stores, the recommendation list and the
					// general guild info store. Each call gets its own array from ToArray.
					NGuildInven.sm_Instance.Push_Recommends(recv.guild_list.ToArray());
					NGuildInven.sm_Instance.Push_GuildInfo(recv.guild_list.ToArray());
				}
				// This refresh runs even when guild_list is null, so the frame redraws from
				// whatever the inventory already held.
				if (NGuildRecommendFrameGui.sm_Instance != null)
					NGuildRecommendFrameGui.sm_Instance.UpRecommendFrameGui();
			});

		yield return null;
	}

	/// <summary>
	/// Requests a page of the guild ranking, sending startRank as start_rank and myGuildRank as
	/// isMyRank. The own guild's rank fields are patched from the page before the page is pushed,
	/// so the own-guild rank dialog and the info GUI refreshed afterwards read the new values.
	/// </summary>
	public IEnumerator Process_GuildRankList(int startRank, bool myGuildRank)
	{
		WebPacket.GuildRankList sender = new WebPacket.GuildRankList();
		sender.SendPacket.start_rank = startRank;
		sender.SendPacket.isMyRank = myGuildRank;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;
				if (NGuildInven.sm_Instance != null && recv.guild_list != null)
				{
					// 내길드 이펙트 검사
					NGuildInstance mGuildInst = NGuildInven.sm_Instance.MyGuildInst;
					if (mGuildInst != null)
					{
						// Find returns the first entry with the own guild's seq, or null when it
						// is not on this page. For example, a page covering ranks 1 to 20 while
						// the own guild is 35th leaves Rank and RankPoint unchanged.
						NetGuildInfo mInfo = recv.guild_list.Find(s => s.guild_seq == mGuildInst.Seq);
						if (mInfo != null)
						{
							mGuildInst.Rank = mInfo.rank;
							mGuildInst.RankPoint = mInfo.rank_point;
						}
					}

					NGuildInven.sm_Instance.Push_Rank(recv.guild_list.ToArray());
					if (NGuildRankFrameGui.sm_Instance)
						NGuildRankFrameGui.sm_Instance.UpdateGuildRankFrameGui();
					if (NPanelMyGuildRankDlg.sm_Instance)
						NPanelMyGuildRankDlg.sm_Instance.UpdateMyGuildRankDlg();
					if (NGuildInfoGui.sm_Instance != null)
						NGuildInfoGui.sm_Instance.UpdateGui_GuildInfomation();
				}
			});

		yield return null;
	}
	#endregion

	#region - 길드내부

	/// <summary>
	/// 길드지원금 수령 요청에 대한 결과 처리
	/// </summary>
	/// <returns></returns>
	public IEnumerator Process_GuildSupportGold()
	{
		WebPacket.GuildSupportGold sender = new WebPacket.GuildSupportGold();
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;

				if (NUserInstance.sm_Instance != null)
				{
					// The balance is replaced with the server's after_gold, not incremented
					// locally.
					NUserInstance.sm_Instance.Gold = recv.after_gold;

					// The claim time is stamped with the server clock at the moment the reply is
					// handled, not at the moment of the request.
					NUserInstance.sm_Instance.m_SupportGoldTime = GetServerTimeNow();
				}

				if (NPanelTopMenu.sm_Instance)
				{
					NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
				}
			});

		yield return null;
	}

	/// <summary>
	/// 길드원 추방 요청에 대한 결과 처리
	/// </summary>
	/// <param name="deportation_user_seq"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildMemberDeportation( ulong deportation_user_seq )
	{
		WebPacket.GuildMemberDeportation sender = new WebPacket.GuildMemberDeportation();
		sender.SendPacket.deportation_user_seq = deportation_user_seq;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;

				if (NGuildInven.sm_Instance != null)
				{
					// The removed member is identified by the current GuildSeq and by the seq read
					// back from SendPacket, which is the deportation_user_seq argument.
					NGuildInven.sm_Instance.Pop_GuildMember(NGuildInven.sm_Instance.GuildSeq, sender.SendPacket.deportation_user_seq);
				}

				if (NGuildMemberFrameGui.sm_Instance != null)
				{
					NGuildMemberFrameGui.sm_Instance.UpdateGuildMemberFrameGui();
				}
			});

		yield return null;
	}

	/// <summary>
	/// 길드탈퇴 요청 결과 처리
	/// </summary>
	/// <returns></returns>
	public IEnumerator Process_GuildSecede()
	{
		WebPacket.GuildSecede sender = new WebPacket.GuildSecede();
		sender.Send(
			delegate
			{
				if (NPanelGuildMemberDlg.sm_Instance != null)
				{
					NPanelGuildMemberDlg.sm_Instance.OnClick_Close();
				}

				if (NGuildInven.sm_Instance != null)
				{
					// Send troops are cleared before the general Clear. SetMainGui below runs only
					// after both calls and after the lobby dialog is closed, so it is reached with
					// the guild data already emptied.
					NGuildInven.sm_Instance.Clear_MySendTroops();
					NGuildInven.sm_Instance.Clear();
				}

				if (NPanelGuildLobbyDlg.sm_Instance != null)
				{
					NPanelGuildLobbyDlg.sm_Instance.OnClick_Close();
				}

				if (NGuildManager.sm_Instance != null)
				{
					NGuildManager.sm_Instance.SetMainGui();
				}

				if (NGuildInven.sm_Instance != null)
				{
					// The guild history is dropped after the screen switch, and the log GUI is
					// then redrawn from the empty list.
					NGuildInven.sm_Instance.ClearGuildHistoryList();
				}

				if (NGuildLogGui.sm_Instance != null)
				{
					NGuildLogGui.sm_Instance.UpdateGuildLogGui();
				}

				if( NPanelTopMenu.sm_Instance != null)
					NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
			});

		yield return null;
	}

	/// <summary>
	/// 길드 자유가입 요청 결과 처리
	/// </summary>
	/// <param name="guild_seq"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildJoinPublic(ulong guild_seq, uint battle_point)
	{
		WebPacket.GuildJoinPublic sender = new WebPacket.GuildJoinPublic();
		sender.SendPacket.guild_seq = guild_seq;
		sender.SendPacket.battle_point = battle_point;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;

				if (NGuildInven.sm_Instance != null)
				{
					// The joined guild's seq comes from the request, not from the reply, so
					// GuildSeq becomes the guild_seq argument.
					NGuildInven.sm_Instance.GuildSeq = Convert.ToUInt64(sender.SendPacket.guild_seq);
				}

				if (NGuildManager.sm_Instance != null)
				{
					NGuildManager.sm_Instance.SetMainGui();
				}

				if (NPanelGuildJoinDlg.sm_Instance)
				{
					NPanelGuildJoinDlg.sm_Instance.OnClick_Close();
				}

				if (NPanelGuildRankDlg.sm_Instance)
				{
					NPanelGuildRankDlg.sm_Instance.OnClick_Close();
				}

				// The as-cast yields null when the manager is not an NRtGuildManager, so a lobby
				// is created only for that manager type.
				NRtGuildManager rtGuildManager = NGuildManager.sm_Instance as NRtGuildManager;
				if (rtGuildManager != null)
				{
					rtGuildManager.CreateGuildLobby();
				}

				if (NGuildInven.sm_Instance != null)
				{
					NGuildInven.sm_Instance.ClearGuildHistoryList();
				}

				if (NGuildLogGui.sm_Instance != null)
				{
					NGuildLogGui.sm_Instance.UpdateGuildLogGui();
				}

				if (NPanelTopMenu.sm_Instance != null)
					NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

				// 길드 가입 성공
				var achi = Singleton<GooglePlayManager>.Instance.GetAchievement("YOUR_JOIN_GUILD_ACHIEVEMENT_ID");

				// The achievement is unlocked only when it is found and not yet unlocked, so
				// repeated joins do not call UnlockAchievementById again.
				if (null != achi && achi.State != GPAchievementState.STATE_UNLOCKED)
				{
					Singleton<GooglePlayManager>.Instance.UnlockAchievementById("YOUR_JOIN_GUILD_ACHIEVEMENT_ID");
				}


				// Guild chat is started here only when the inventory now reports a guild and the
				// guild chat connection is not yet open. It is started as a separate coroutine on
				// sm_Session.
				if( NGuildInven.sm_Instance.ExistGuild && !NetManager.sm_Instance.IsConnect_Guild ) // 길드채팅
				{
					if( sm_Session != null )
						sm_Session.StartCoroutine(sm_Session.Process_ChatGuildServerList());
				}
			});

		yield return null;
	}

	/// <summary>
	/// 길드 가입 요청 승인 요청에 대한 결과 처리
	/// </summary>
	/// <param name="info"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildJoinReqAccept(NetGuildJoinReqRecvInfo info)
	{
		WebPacket.GuildJoinReqAccept sender = new WebPacket.GuildJoinReqAccept();
		// Only the applicant's user_seq is sent; the rest of info is not used.
		sender.SendPacket.approve_user_seq = info.user_seq;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;

				if (NGuildInven.sm_Instance != null)
				{
					// The accepted applicant is removed from the received-requests list by the seq
					// read back from SendPacket.
					NGuildInven.sm_Instance.Pop_GuildJoinReqRecv(sender.SendPacket.approve_user_seq);
				}

				if (NPanelGuildManagementDlg.sm_Instance != null)
				{
					// The management dialog is only flagged dirty here, not redrawn; the
					// request-receive frame below is redrawn immediately.
					NPanelGuildManagementDlg.sm_Instance.m_UpdateDirty_MemberNotify = true;
				}

				if (NGuildRequestRecieveFrameGui.sm_Instance != null)
				{
					NGuildRequestRecieveFrameGui.sm_Instance.UpdateRequestRecieveFrameGui();
				}
			});

		yield return null;
	}

	/// <summary>
	/// 길드 가입 요청 받음 목록 요청 결과 처리
	/// </summary>
	/// <returns></returns>
	public IEnumerator Process_GuildJoinReqRecvList()
	{
		WebPacket.GuildJoinReqRecvList sender = new WebPacket.GuildJoinReqRecvList();
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;

				if (NGuildInven.sm_Instance != null)
				{
					// A missing user_list is passed on as null rather than as an empty array, so
					// Push_GuildJoinReqRecvList receives that distinction.
					NGuildInven.sm_Instance.Push_GuildJoinReqRecvList(recv.user_list != null ? recv.user_list.ToArray() : null);
				}

				if (NGuildRequestRecieveFrameGui.sm_Instance != null)
				{
					NGuildRequestRecieveFrameGui.sm_Instance.UpdateRequestRecieveFrameGui();
				}
			});

		yield return null;
	}

	/// <summary>
	/// 길드 가입 요청 반려요청에 대한 결과 처리
	/// </summary>
	/// <param name="reject_user_seq"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildJoinReqReject(ulong reject_user_seq)
	{
		WebPacket.GuildJoinReqReject sender = new WebPacket.GuildJoinReqReject();
		sender.SendPacket.reject_user_seq = reject_user_seq;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;

				if (NGuildInven.sm_Instance != null)
				{
					NGuildInven.sm_Instance.Pop_GuildJoinReqRecv(sender.SendPacket.reject_user_seq);
				}

				if (NGuildRequestRecieveFrameGui.sm_Instance != null)
				{
					NGuildRequestRecieveFrameGui.sm_Instance.UpdateRequestRecieveFrameGui();
				}
			});

		yield return null;
	}

	/// <summary>
	/// 길드 가입자신청 목록 요청에 대한 결과 처리
	/// </summary>
	/// <returns></returns>
	public IEnumerator Process_GuildJoinReqList()
	{
		WebPacket.GuildJoinReqList sender = new WebPacket.GuildJoinReqList();
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;
				if (NGuildInven.sm_Instance != null)
				{
					// As with the received list, an absent guild_list is forwarded as null.
					NGuildInven.sm_Instance.Push_JoinReqList(recv.guild_list != null ? recv.guild_list.ToArray() : null);
				}

				if (NGuildManager.sm_Instance != null)
				{
					NGuildManager.sm_Instance.OnProcess_GuildJoinReqList();
				}
			});

		yield return null;
	}

	/// <summary>
	/// 길드가입 신청 요청에 대한 결과 처리
	/// </summary>
	/// <param name="guild_info"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildJoinReq(NetGuildInfo guild_info, uint battle_point)
	{
		WebPacket.GuildJoinReq sender = new WebPacket.GuildJoinReq();
		// Only guild_seq and battle_point go to the server; guild_info is captured by the delegate
		// and used below to build the local entry.
		sender.SendPacket.guild_seq = guild_info.guild_seq;
		sender.SendPacket.battle_point = battle_point;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;
				if (NGuildInven.sm_Instance != null)
				{
					// The pending-request entry is assembled from the caller's guild_info, not
					// from the reply. It copies seq, master nickname, name, both ranks, both mark
					// layers and intro.
					NetGuildJoinReqInfo reqInfo = new NetGuildJoinReqInfo();
					reqInfo.guild_seq = guild_info.guild_seq;
					reqInfo.guild_master_nickname = guild_info.guild_master_nickname;
					reqInfo.guild_name = guild_info.guild_name;
					reqInfo.rank = guild_info.rank;
					reqInfo.lastWeekRank = guild_info.lastWeekRank;
					reqInfo.guild_mark_layer1 = guild_info.guild_mark_layer1;
					reqInfo.guild_mark_layer2 = guild_info.guild_mark_layer2;
					reqInfo.guild_intro = guild_info.guild_intro;
					NGuildInven.sm_Instance.Push_JoinReq(reqInfo);
				}

				if (NGuildManager.sm_Instance != null)
				{
					NGuildManager.sm_Instance.OnProcess_GuildJoinReqList();
				}

				// The notice formats the localized Guild_Join_Request text with the requested
				// guild's name.
				NNotice.OpenNotice(string.Format(NUtil.Localize("Guild_Join_Request"), guild_info.guild_name));

				// 길드 가입 신청 성공
				var achi = Singleton<GooglePlayManager>.Instance.GetAchievement("YOUR_JOIN_GUILD_ACHIEVEMENT_ID");

				if (null != achi && achi.State != GPAchievementState.STATE_UNLOCKED)
				{
					Singleton<GooglePlayManager>.Instance.UnlockAchievementById("YOUR_JOIN_GUILD_ACHIEVEMENT_ID");
				}

			});

		yield return null;
	}

	/// <summary>
	/// 길드 가입 신청 취소 요청 결과 처리
	/// </summary>
	/// <param name="guild_seq"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildJoinReqCancle(ulong guild_seq)
	{
		WebPacket.GuildJoinReqCancle sender = new WebPacket.GuildJoinReqCancle();
		sender.SendPacket.guild_seq = guild_seq;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;
				// The cancelled request is removed by the guild seq read back from SendPacket; the
				// join-request list view is then refreshed through the guild manager.
				if (NGuildInven.sm_Instance)
					NGuildInven.sm_Instance.Pop_JoinReq(Convert.ToUInt64( sender.SendPacket.guild_seq));

				if (NGuildManager.sm_Instance != null)
				{
					NGuildManager.sm_Instance.OnProcess_GuildJoinReqList();
				}
			});

		yield return null;
	}


	/// <summary>
	/// Sends material cards to strengthen a castle gate and reports how many gate points were
	/// gained. The gain is measured as the gate point after the reply is applied minus the gate
	/// point before.
	/// </summary>
	public IEnumerator Process_GuildCastleEngineerSend(NGuildGate guildGate, List<ulong> matCardSeqList)
	{
		WebPacket.GuildCastleEngineerSend sender = new WebPacket.GuildCastleEngineerSend();
		// The gate enum is sent as its byte value.
		sender.SendPacket.castle_gate = (byte)guildGate;
		sender.SendPacket.matCardSeqList = matCardSeqList;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;
				uint dwPoints = 0;
				if (NGuildInven.sm_Instance != null)
				{
					// This first read is the "before" value. It is taken before
					// OnGuildCastleEngineerSend receives the reply.
					dwPoints = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetGatePoint(guildGate);
				}

				if (NHeroDeckInvenGui.sm_Instance != null)
				{
					// The sent cards are removed from the deck GUI and withdrawn from the troop
					// dictionary by their seqs.
					NHeroDeckInvenGui.sm_Instance.RemoveCard(sender.SendPacket.matCardSeqList);					
				}

				// 배치된 카드 증 희생카드 리스트에 있으면 지워준다.
				if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
				{					
					NCardTroopInven.sm_Instance.TroopDic.Withdraw(sender.SendPacket.matCardSeqList);					
				}

				if (NPanelGuildGateManagementDlg.sm_Instance)
				{
					NPanelGuildGateManagementDlg.sm_Instance.OnGuildCastleEngineerSend(guildGate, recv);
				}

				if (NGuildInven.sm_Instance != null)
				{
					// This is the "after" minus the "before" value. For example, 120 before and
					// 150 after gives a gain of 30. If nothing between the two reads changes the
					// gate point, the notice shows 0.
					dwPoints = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetGatePoint(guildGate) - dwPoints;
				}

				if (NPanelGuildCastleDlg.sm_Instance)
				{
					NPanelGuildCastleDlg.sm_Instance.UpdateGuildCastleDlg();
				}

				// 수치 증가되었습니다
				NNotice.OpenNotice(string.Format(NUtil.Localize("Gate_Enhance_Desc"), NUtil.Localize(guildGate.ToString()), dwPoints));
			});

		yield return null;
	}



	/// <summary>
	/// 길드 출전 카드목록 요청 결과 처리
	/// </summary>
	/// <returns></returns>
	public IEnumerator Process_GuildCardList()
	{
		WebPacket.GuildCardList sender = new WebPacket.GuildCardList();
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;

				if (NGuildInven.sm_Instance != null && recv.card_list != null)
				{
					// The send-troop list is replaced as a whole: it is cleared, then refilled
					// from card_list.
					NGuildInven.sm_Instance.ClearSendTroops();
					NGuildInven.sm_Instance.Push_GuildSendTroopsList(recv.card_list.ToArray());

					NGuildCastleInstance castleInst = null;
					if (NGuildInven.sm_Instance.MyGuildInst != null)
					{
						castleInst = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst;
					}

					if (castleInst != null)
					{
						// Only cards with troop_slot_pos above 0 are placed into the castle's
						// TroopDic. For example, entries with slot positions 0, 2 and 5 put two
						// cards in.
						for (int i = 0; i < recv.card_list.Count; i++)
						{
							if (recv.card_list[i].troop_slot_pos > 0)
							{
								NCardInstance cardInst = NGuildInven.sm_Instance.Find_CardInst_InSendTroops(recv.card_list[i].card_seq);
								if (cardInst != null)
								{
									// 중복이 될수가 있으니 일단 지우고 넣어준다.
									castleInst.TroopDic.Withdraw(cardInst.Card_Seq);
									// The Withdraw just above keeps a card that is already in
									// TroopDic from being joined twice when this list is reloaded.
									castleInst.TroopDic.TroopJoin(cardInst);
								}
							}
						}
					}
				}

				if (NGuildSendTroopListGui.sm_Instance)
					NGuildSendTroopListGui.sm_Instance.UpdateGuildSendTroopListGui();

				if (NPanelGuildGateManagementDlg.sm_Instance)
					NPanelGuildGateManagementDlg.sm_Instance.UpdateGuildGateManagementDlg();
			});

		yield return null;
	}


	/// <summary>
	/// 길드 출전 카드 출진 변경 요청 결과 처리
	/// </summary>
	/// <param name="card_seqs"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildCardSend(ulong[] card_seqs)
	{
		WebPacket.GuildCardSend sender = new WebPacket.GuildCardSend();
		// card_seqs is copied into a fresh list for the request.
		sender.SendPacket.card_seq_list = new List<ulong>();
		sender.SendPacket.card_seq_list.AddRange(card_seqs);
		sender.Send(
			delegate
			{
				var mGuildInven = NGuildInven.sm_Instance;
				if (mGuildInven != null)
				{
					// The local send list is replaced with card_seqs and marked dirty, so its
					// consumers know to rebuild.
					NGuildInven.sm_Instance.Clear_MySendTroops();
					NGuildInven.sm_Instance.Push_MySendTroops(card_seqs);
					NGuildInven.sm_Instance.m_Dirty_GuildSendTroopsList = true;
				}

				// 카드 요새 배치 중 출전카드에 넣었다면 해제. 출전 카드 업데이트 요청에 프로토는 추가 업데이트.(20160602)
				if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
				{
					// Two passes: every deck card first loses IsSendTroop, then only the cards in
					// card_seqs get it back. For example, moving from {A,B} to {B,C} leaves A
					// false, and B and C true, when they are in the dictionary.
					List<NCardInstance> cardList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList();
					if (cardList != null)
					{
						for (int i = 0; i < cardList.Count; i++)
						{
							if (cardList[i].IsSendTroop)
							{
								cardList[i].IsSendTroop = false;
							}
						}
					}

					if (card_seqs != null)
					{
						for (int i = 0; i < card_seqs.Length; i++)
						{
							var cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(card_seqs[i]);
							if (cardInst != null)
							{
								cardInst.IsSendTroop = true;
							}
						}
					}
				}

				if (NPanelGuildSendDeckTroopDlg.sm_Instance && NPanelGuildSendDeckTroopDlg.sm_Instance.m_CardInstInfoList != null)
				{
					for (int i = 0; i < NPanelGuildSendDeckTroopDlg.sm_Instance.m_CardInstInfoList.Length; ++i)
					{
						// Each card info widget in the send-deck dialog restarts its own update
						// from its card instance.
						NPanelGuildSendDeckTroopDlg.sm_Instance.m_CardInstInfoList[i].StartUpdateByCardInstCo();
					}
				}

				if (NHeroDeckInvenGui.sm_Instance)
					NHeroDeckInvenGui.sm_Instance.UpdateGui();

				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("TroopSend_Desc"), null, "");

				if (NGuildInven.sm_Instance != null)
				{
					// After the change, castle info for the own guild is requested again, so
					// castle state and refresh timing follow the new send list.
					sm_Session.StartCoroutine(sm_Session.Process_GuildCastleInfo(NGuildInven.sm_Instance.GuildSeq));
				}
			});

		yield return null;
	}

	/// <summary>
	/// 공성전 동맹정보 요청 결과 처리
	/// </summary>
	/// <param name="guildSeq"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildCastleInfo(ulong guildSeq)
	{
		WebPacket.GuildCastleInfo sender = new WebPacket.GuildCastleInfo();
		sender.SendPacket.guild_seq = guildSeq;
		sender.Send(
			delegate
			{
				var recv = sender.RecvPacket;
				NGuildInstance guildInstance = null;
				if (NGuildInven.sm_Instance)
				{
					guildInstance = NGuildInven.sm_Instance.Find_GuildInst(guildSeq);
					// War start and end times are stored only when the requested guild is the
					// player's own guild. Another guild's reply only updates that guild's castle
					// data below.
					if (NGuildInven.sm_Instance.GuildSeq == guildSeq)
					{
						NGuildInven.sm_Instance.m_Guild_war_start_hour = recv.guild_war_start_hour;
						NGuildInven.sm_Instance.m_Guild_war_start_minute = recv.guild_war_start_minute;
						NGuildInven.sm_Instance.m_Guild_war_end_hour = recv.guild_war_end_hour;
						NGuildInven.sm_Instance.m_Guild_war_end_minute = recv.guild_war_end_minute;
					}
				}

				// 참전중인 경우는 갱신 딜레이를 길드 기본보다 길게 가진다.
				// 갱신상태가 준비인 경우에는 기본으로 최상위 1틱으로 갱신되도록 한다.
				if (recv.state >= NGuildWarState.Pre )
				{
					// For states from Pre upward, the refresh delay is reset to the normal value
					// and raised to the war value for War and Matching. Below Pre the delay is
					// left as it was.
					if (NSession.sm_Session)
					{
						NGuildInven.sm_Instance.CastleRefreshDelayTime = NConstantsCS.GuildWarDefine.GUILD_STATE_NOMAL_DELAYTIME;
						if (recv.state == NGuildWarState.War || recv.state == NGuildWarState.Matching)
						{
							NGuildInven.sm_Instance.CastleRefreshDelayTime = NConstantsCS.GuildWarDefine.GUILD_STATE_WAR_DELAYTIME;
						}

						// A change of war state closes the attack dialog and requests fresh war
						// info. This callback does not itself write WarState.
						if (NGuildInven.sm_Instance.WarState != recv.state)
						{

							if (NGuildWarAttackDlg.sm_Instance)
							{
								NGuildWarAttackDlg.sm_Instance.OnClick_Close();
							}
							sm_Session.StartCoroutine(sm_Session.Process_GuildWarInfo());
							// Rest is the only state that shows the end-of-war message.
							if (recv.state == NGuildWarState.Rest)
							{
								NOkMessageBox.OpenMessageBox(NUtil.Localize("종료"), NUtil.Localize("길드 성채전이 종료되었습니다."), null, "");
							}
						}
					}
				}

				if (guildInstance != null)
				{
					NGuildCastleInstance castleInst = guildInstance.GuildCastleInst;
					if (castleInst != null)
					{
						// Castle base data is replaced with the reply's guild_castle for whichever
						// guild instance was found, own or not.
						castleInst.BaseInfo = recv.guild_castle;
					}
				}

				// UI 갱신
				if (NPanelGuildCastleDlg.sm_Instance != null)
				{
					NPanelGuildCastleDlg.sm_Instance.UpdateGuildCastleDlg();
				}

				if (NPanelGuildWarDlg.sm_Instance != null)
				{
					NPanelGuildWarDlg.sm_Instance.UpdateGuildWarDlg();
				}

			});

		yield return null;
	}

	/// <summary>
	/// 길드 출전목록
	/// </summary>
	/// <param name="guild_seq"></param>
	/// <returns></returns>
	public IEnumerator Process_CastleTroopList(ulong guild_seq, ulong castle_seq )
	{
		yield return null;
	}



	/// <summary>
	/// 수비 내부 출전목록
	/// </summary>
	/// <param name="troop_slot_pos"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildTroopIn(byte troop_slot_pos)
	{
		WebPacket.GuildTroopIn sender = new WebPacket.GuildTroopIn();
        // The card seq is parsed from the session's selected card guid string, and the gate from
        // the last gate stored in NConfigManager.
        sender.SendPacket.card_seq = NEncoder.StrToULong(sm_Session.SelectCardGuid);
        sender.SendPacket.troop_num = (NTroopsNo)NConfigManager.LastGuildGate;
		sender.SendPacket.troop_slot_pos = troop_slot_pos;
		sender.Send(
			delegate
			{
				if( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null )
				{
					NGuildCastleInstance castleInst = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst;
					NCardInstance cardInst = NGuildInven.sm_Instance.Find_CardInst_InSendTroops(sender.SendPacket.card_seq);
					// The card must be in the send-troop list; otherwise the castle data is left
					// unchanged and only the dialogs refresh.
					if (cardInst != null)
					{				
						// 게이트 출전 슬롯 초기화	
						NTroopsNo NowTroopNo = cardInst.GetTroopNo(TroopType.Troop_Guild);
						// The old gate and slot are read from the card before RemoveCardTroopInfo
						// below erases them. That slot is cleared by writing card index 0.
						castleInst.UpdateTroopSimple(NowTroopNo, cardInst.GetDeckSlotPos(TroopType.Troop_Guild, NowTroopNo), 0);

						// 출진덱 그룹에서 제외
						castleInst.TroopDic.Withdraw(cardInst);

						// The old guild placement is removed before the new gate and slot are set,
						// so the card holds one guild placement.
						cardInst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_Guild);

						cardInst.BaseInfo.SetDeckSlotPos(TroopType.Troop_Guild, sender.SendPacket.troop_num, sender.SendPacket.troop_slot_pos);

						// 출진덱 그룹에 포함
						castleInst.TroopDic.TroopJoin(cardInst);
						// The new slot is marked with the card's index after the card rejoins
						// TroopDic.
						castleInst.UpdateTroopSimple(sender.SendPacket.troop_num, sender.SendPacket.troop_slot_pos, cardInst.CardData.m_CardIndex);

						if (NGuildSendTroopListGui.sm_Instance != null)
							NGuildSendTroopListGui.sm_Instance.UpdateGuildSendTroopListGui(cardInst.Card_Seq);
					}
				}

				if (NPanelGuildGateManagementDlg.sm_Instance)
				{
					// The dialog's pending troop-in selection is cleared before the dialog is
					// redrawn.
					NPanelGuildGateManagementDlg.sm_Instance.ClearGuildTroopIn();
					NPanelGuildGateManagementDlg.sm_Instance.UpdateGuildGateManagementDlg();
				}

				if (NPanelGuildCastleDlg.sm_Instance != null)
				{
					NPanelGuildCastleDlg.sm_Instance.UpdateGuildCastleDlg();
				}
			});

		yield return null;
	}

	/// <summary>
	/// 수비 내부 출전 삭제
	/// </summary>
	/// <param name="card_seq"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildTroopOut(ulong card_seq)
	{
		WebPacket.GuildTroopOut sender = new WebPacket.GuildTroopOut();
		sender.SendPacket.card_seq = card_seq;
		sender.Send(
			delegate
			{
				if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null)
				{
						NGuildCastleInstance castleInst = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst;
						// This lookup goes through the castle's TroopDic, so the gate slot is
						// cleared and the card withdrawn only when the card is placed there.
						NCardInstance cardInst = castleInst.TroopDic.FindCardInst(card_seq);
						if (cardInst != null)
						{
							// 게이트 출전 슬롯 초기화
							NTroopsNo NowTroopNo = cardInst.GetTroopNo(TroopType.Troop_Guild);
							// As in troop-in, the gate and slot are read before the placement is
							// removed, then that slot is set to card index 0.
							castleInst.UpdateTroopSimple(NowTroopNo, cardInst.GetDeckSlotPos(TroopType.Troop_Guild, NowTroopNo), 0);

							// 출진덱 그룹에서 제외
							castleInst.TroopDic.Withdraw(cardInst);

							// 전장 주둔 해제 (길드 출전 포지션으로)
							cardInst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_Guild);

						// 해당 카드리스트 갱신 컨트롤
						if ( NGuildSendTroopListGui.sm_Instance != null )
							NGuildSendTroopListGui.sm_Instance.UpdateGuildSendTroopListGui(cardInst.Card_Seq);
					}
				}

				if( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null)
				{
					// A second lookup through the send-troop list also removes the guild
					// placement, including when the TroopDic lookup above finds nothing.
					NCardInstance cardInst = NGuildInven.sm_Instance.Find_CardInst_InSendTroops(card_seq);
					if (cardInst != null)
					{
						cardInst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_Guild);
					}
				}

				if (NPanelGuildGateManagementDlg.sm_Instance != null)
				{
					NPanelGuildGateManagementDlg.sm_Instance.UpdateGuildGateManagementDlg();
				}

				if (NPanelGuildCastleDlg.sm_Instance)
				{
					NPanelGuildCastleDlg.sm_Instance.UpdateGuildCastleDlg();
				}
			});

		yield return null;
	}


	
	/// <summary>
	/// 출전 포메이션 변경 요청 결과 처리
	/// </summary>
	/// <param name="gate"></param>
	/// <param name="fmt"></param>
	/// <returns></returns>
	public IEnumerator Process_GuildTroopsFormationChange(NGuildGate gate, NFormationType fmt)
	{
		WebPacket.GuildTroopsFormationChange sender = new WebPacket.GuildTroopsFormationChange();
		sender.SendPacket.gate = gate;
		// The formation goes out as a byte and is cast back to NFormationType when applied locally
		// to the gate.
		sender.SendPacket.troops_fmt = (byte)fmt;
		sender.Send(
			delegate
			{
				// 포메이션 변경
				if (NGuildInven.sm_Instance != null)
				{
					// The formation is applied only when both the own guild instance and its
					// castle exist. The camp and gate dialogs refresh in either case.
					if (NGuildInven.sm_Instance.MyGuildInst != null &&
						NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst != null)
					{
						NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.SetDeckCampType(sender.SendPacket.gate, (NFormationType)sender.SendPacket.troops_fmt);
					}
				}

				// UI 업데이트
				if (NPanelGuildCamp.sm_Instance != null)
				{
					NPanelGuildCamp.sm_Instance.UpdateForcus();
				}

				if (NPanelGuildGateManagementDlg.sm_Instance != null)
				{
					NPanelGuildGateManagementDlg.sm_Instance.UpdateGuildGateManagementDlg();
				}
			});

		yield return null;
	}
	#endregion
}
