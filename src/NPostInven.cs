using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The post box: every mail held, keyed by its sequence, sorted into the box's tabs (POST_GROUP).
/// It asks for the next page of mail when the list is stale, removes mail the server reports taken
/// or that has expired, and remembers the tab, the ticked letters and the post a picker is open for.
/// </summary>
public class NPostInven : MonoBehaviour
{
	public static NPostInven sm_Instance = null;

	public NPostInstance m_PostInstanace = null;		// 선택 창(영웅/아이템)이 열려 있는 우편
	public NPostInstance m_Send_TakeInstance = null;	// 받기 요청을 보낸 우편
	public int m_SelectIdx = -1;						// 선택 창에서 고른 항목

	public Dictionary<ulong, NPostInstance> PostMap = new Dictionary<ulong, NPostInstance>();
	public List<ulong> TryPostGuidList = new List<ulong>();

	public bool PostDirty { get; set; }
	public bool NewPostFromServer { get; set; }
	public ulong LastPostSeq { get; private set; }
	public POST_GROUP TryGroup { get; set; }

	public int TryGroupToInt32
	{
		get { return (int)TryGroup; }
		set { TryGroup = (POST_GROUP)value; }
	}

	public bool IsUnreadPost
	{
		get
		{
			if (NewPostFromServer)
				return true;
			foreach (NPostInstance inst in PostMap.Values)
			{
				if (inst.m_IsRead == false)
					return true;
			}
			return false;
		}
	}

	void Awake()
	{
		sm_Instance = this;
		PostDirty = true;
	}

	void OnDestroy()
	{
		sm_Instance = null;
	}

	public void Clear()
	{
		PostMap.Clear();
		TryPostGuidList.Clear();
		m_PostInstanace = null;
		m_Send_TakeInstance = null;
		m_SelectIdx = -1;
		LastPostSeq = 0;
		TryGroup = POST_GROUP.GIFT;
		NewPostFromServer = false;
		PostDirty = true;
	}

	// Sends GetPostList when the list is stale (or when forced). True while the answer is awaited.
	public bool Request_GetPostList(bool force)
	{
		if ((PostDirty == false && force == false) || NSession.sm_Session == null)
			return false;

		PostDirty = false;
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PostAllRequest());
		return true;
	}

	public void OnRecvPostAllRequest_PostInven(WebPacket.GetPostList.Response packet)
	{
		if (packet == null || packet.postList == null)
			return;

		foreach (NetPostInfo info in packet.postList)
		{
			NPostInstance inst = new NPostInstance(info);
			PostMap[inst.m_PostGuid] = inst;
			if (inst.m_PostGuid > LastPostSeq)
				LastPostSeq = inst.m_PostGuid;
		}
		NewPostFromServer = packet.haveNewPost;
		UpdateExpire();
	}

	public void OnRecvTakePost_PostInven(List<ulong> takeList)
	{
		if (takeList == null)
			return;
		foreach (ulong guid in takeList)
			OnRecvTakePost_PostInven(guid);
	}

	public void OnRecvTakePost_PostInven(ulong guid)
	{
		PostMap.Remove(guid);
		TryPostGuidList.Remove(guid);
		if (m_Send_TakeInstance != null && m_Send_TakeInstance.m_PostGuid == guid)
			m_Send_TakeInstance = null;
	}

	// Mail past its expiry time is dropped; DateTime.MinValue marks mail that never expires.
	public void UpdateExpire()
	{
		DateTime now = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
		List<ulong> expired = new List<ulong>();
		foreach (KeyValuePair<ulong, NPostInstance> pair in PostMap)
		{
			if (pair.Value.m_PostExpireTime != DateTime.MinValue && pair.Value.m_PostExpireTime < now)
				expired.Add(pair.Key);
		}
		foreach (ulong guid in expired)
			OnRecvTakePost_PostInven(guid);
	}

	// After a mail is read, the new-mail flag stays only while unread mail is left.
	public void UpdateNewPostFromServer()
	{
		NewPostFromServer = false;
		NewPostFromServer = IsUnreadPost;
	}

	public static POST_GROUP GetPostGroup(NPostInstance inst)
	{
		if (inst.m_PostAttachItem == null)
			return POST_GROUP.LETTER;

		NItemType type = inst.m_PostAttachItem.GetItemType();
		if (type >= NItemType.HighCardLottery && type <= NItemType.DBoxLottery)
			return POST_GROUP.LOTTERY;
		if (type == NItemType.Dagger)
			return POST_GROUP.STAMINA;
		if (type == NItemType.Honor)
			return POST_GROUP.HONOR;
		return POST_GROUP.GIFT;
	}

	// Mail of one tab, oldest first.
	public List<NPostInstance> GetPostInstanceList(POST_GROUP group)
	{
		List<NPostInstance> list = new List<NPostInstance>();
		foreach (NPostInstance inst in PostMap.Values)
		{
			if (GetPostGroup(inst) == group)
				list.Add(inst);
		}
		list.Sort(delegate(NPostInstance a, NPostInstance b) { return a.m_PostGuid.CompareTo(b.m_PostGuid); });
		return list;
	}

	public NPostInstance[] GetPostInstance(POST_GROUP group)
	{
		return GetPostInstanceList(group).ToArray();
	}

	public void AddTryPostGuidList(ulong guid)
	{
		if (TryPostGuidList.Contains(guid) == false)
			TryPostGuidList.Add(guid);
	}

	public void RemoveTryPostGuidList(ulong guid)
	{
		TryPostGuidList.Remove(guid);
	}

	public void ClearTryPostGuidList()
	{
		TryPostGuidList.Clear();
	}

	// A lottery box is drawn by PostTakeLottery and shown through the lottery presentation.
	public void SendPacket_TakePost(NPostInstance inst)
	{
		if (inst == null)
			return;
		if (GetPostGroup(inst) == POST_GROUP.LOTTERY && NSession.sm_Session != null)
		{
			m_Send_TakeInstance = inst;
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PostTakelottery(inst));
			return;
		}
		SendPacket_TakePost(new NPostInstance[] { inst }, false);
	}

	// isExceeding is passed to the result dialog's message.
	public void SendPacket_TakePost(NPostInstance[] instList, bool isExceeding)
	{
		if (instList == null || instList.Length == 0 || NSession.sm_Session == null)
			return;

		ulong[] guids = new ulong[instList.Length];
		for (int i = 0; i < instList.Length; ++i)
			guids[i] = instList[i].m_PostGuid;
		m_Send_TakeInstance = instList[0];
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PostTake(guids, isExceeding));
	}
}
