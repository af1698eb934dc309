/*
 * Holds the client's four friend lists (friends, received requests, sent requests,
 * recommendations) as a scene-wide singleton and fills them from server responses. Each
 * SendPacket_ method starts a coroutine on the session. Each RecvPacket_ method clears its list,
 * upserts every non-null entry through AddFriendInst and asks the friend root GUI, if present, to
 * redraw that list. A dirty flag per list, indexed by the integer value of FriendListType, tells
 * the list panels whether to fetch again or redraw from the cached list. UpdateDirtyNotify sets a
 * flag again once more than ten seconds have passed since it was last stamped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NFriendInven : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; several list-panel methods use it without a null
	/// check, so it has to exist before they refresh.
	/// </summary>
	public static NFriendInven sm_Instance = null;

	/// <summary>
	/// The friend root GUI compares this with DateTime.MinValue when it starts: any other value
	/// shows the received-request new marks.
	/// </summary>
	[HideInInspector] public DateTime m_RelationRecv;
	[HideInInspector] public DateTime m_RelationReq;
		
	[HideInInspector] public List<NFriendInstance> m_GameFriendDictionary;
	[HideInInspector] public List<NFriendInstance> m_RequestRecvFriendDictionary;
	[HideInInspector] public List<NFriendInstance> m_RequestSendFriendDictionary;
	[HideInInspector] public List<NFriendInstance> m_RecommendFriendDictionary;

	/// <summary>
	/// One flag per list, indexed by the integer value of FriendListType. All start true, so the
	/// first refresh of each list asks the server. GetDirty and SetDirty ignore types whose value
	/// is outside the array.
	/// </summary>
	[HideInInspector] public bool[] m_Dirty = new bool[4] {true, true, true ,true}; // NguiNew.
    /// <summary>
    /// When each flag was last seen dirty. These start at the default DateTime (MinValue), so the
    /// first UpdateDirtyNotify finds far more than ten seconds elapsed and marks every list dirty.
    /// </summary>
    public DateTime[] LastDirtyTime = new DateTime[4];

    public string m_TryReceiverGuid { get; set; }

	void Awake()
	{
		// The lists are created in this Awake, so anything reading them has to run after it.
		sm_Instance = this;

		m_GameFriendDictionary = new List<NFriendInstance>();
		m_RequestRecvFriendDictionary = new List<NFriendInstance>();
		m_RequestSendFriendDictionary = new List<NFriendInstance>();
		m_RecommendFriendDictionary = new List<NFriendInstance>();
	}

	void Start()
	{
	}

	void OnDestroy()
	{
		sm_Instance = null;
	}
	
	public void Clear()
	{
        // NguiNew
        m_TryReceiverGuid = string.Empty;

        // Only the lists and the receiver id are reset; dirty flags and timestamps keep their
        // values, so the next refresh still follows the current flags.
        m_GameFriendDictionary.Clear();
		m_RequestRecvFriendDictionary.Clear();
		m_RequestSendFriendDictionary.Clear();
		m_RecommendFriendDictionary.Clear();		
	}

	// 서버 응답 패킷에 대한 처리.
	public void AddFriendInst(NetFriendInfo instNet, ref List<NFriendInstance> friendList)
	{
		if(instNet == null)
		{
			Debug.Log("AddFriendInst::friendInst is null.");
			return;
		}

		// Upsert keyed on id: an entry whose friend_id equals the packet's user_seq
		// (string.Compare gives 0) is updated in place; otherwise a new instance is filled and
		// appended. Repeated packets for one user therefore refresh that entry rather than add a
		// second one.
		NFriendInstance friendInst = friendList.Find(f => string.Compare(f.friend_id, instNet.user_seq) == 0);
		if(friendInst != null)
		{
            friendInst.UpdateInstNet(instNet);
        }
		else
		{
			NFriendInstance _inst = new NFriendInstance();
			_inst.UpdateInstNet(instNet);

			friendList.Add(_inst);
		}
	}


	public void AddFriendInst(NetFriendInfo instNet, FriendListType friendType)
	{
		// Routes to the list for the given type; a type not listed here adds nothing.
		switch(friendType)
		{
		case FriendListType.GameFriend:
			AddFriendInst(instNet, ref m_GameFriendDictionary);
			break;
		case FriendListType.RequestRecv:
			AddFriendInst(instNet, ref m_RequestRecvFriendDictionary);
			break;
		case FriendListType.RequestSend:
			AddFriendInst(instNet, ref m_RequestSendFriendDictionary);
			break;
		case FriendListType.Recommend:
			AddFriendInst(instNet, ref m_RecommendFriendDictionary);
			break;
		}
	}

	public void SendPacket_FriendList()
	{
		// The fetch runs as a coroutine on the session object, not on this component.
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendList());
	}

	// 서버 응답 패킷에 대한 처리.
	public void RecvPacket_FriendList(WebPacket.FriendList.Response resultObject)
	{
		// Full replace: clearing first drops friends missing from the new response, then each
		// entry goes back in through the upsert.
		m_GameFriendDictionary.Clear();

		foreach(NetFriendInfo instNet in resultObject.friend_list)
		{
			if(instNet == null) continue;
			AddFriendInst(instNet, ref m_GameFriendDictionary);
		}

		// Both the friend scene and the post send-select screen read the game-friend list, so each
		// one that exists is told to redraw.
		if(NSceneFriendRootGui.sm_Instance != null)
			NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.GameFriend);

        // NguiNew
		if(NPostSendSelect.sm_Instance != null)
			NPostSendSelect.sm_Instance.UpdateGuiFrame();
	}

	public void SendPacket_FriendRequestRecvList()
	{
		if(NSession.sm_Session)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendRequestRecvList());
	}

	public void RecvPacket_FriendRequestRecvList(WebPacket.FriendRequestRecvList.Response resultObject)
	{
		m_RequestRecvFriendDictionary.Clear();

		foreach(NetFriendInfo instNet in resultObject.friend_list)
		{
			if(instNet == null) continue;
			AddFriendInst(instNet, ref m_RequestRecvFriendDictionary);
		}

		if(NSceneFriendRootGui.sm_Instance != null)
			NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.RequestRecv);
	}

	public void SendPacket_FriendRequestSendList()
	{
		if(NSession.sm_Session)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendRequestSendList());
	}

	public void RecvPacket_FriendRequestSendList(WebPacket.FriendRequestSendList.Response resultObject)
	{
		m_RequestSendFriendDictionary.Clear();

		foreach(NetFriendInfo instNet in resultObject.friend_list)
		{
			if(instNet == null) continue;
			AddFriendInst(instNet, ref m_RequestSendFriendDictionary);
		}

		if(NSceneFriendRootGui.sm_Instance != null)
			NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.RequestSend);
	}

	public void SendPacket_FriendRecommendList()
	{
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendRecommendList());
	}

	public void RecvPacket_FriendRecommendList(WebPacket.FriendRecommendList.Response resultObject)
	{
		m_RecommendFriendDictionary.Clear();
		foreach(NetFriendInfo instNet in resultObject.friend_list)
		{
			if(instNet == null) continue;
			AddFriendInst(instNet, ref m_RecommendFriendDictionary);
		}

		if(NSceneFriendRootGui.sm_Instance != null)
			NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.Recommend);
	}
	
	public void RecvPacket_FriendSearch(WebPacket.FriendSearch.Response resultObject)
	{
		// The recommendation list doubles as the search result, so any earlier recommendations are
		// dropped first.
		m_RecommendFriendDictionary.Clear();

		// A missing result or an empty user_seq counts as no match. The list stays empty and the
		// method returns before any redraw.
		if (resultObject.friendInfo == null || resultObject.friendInfo.user_seq == string.Empty)
			return;

		AddFriendInst(resultObject.friendInfo, ref m_RecommendFriendDictionary);

		if(NSceneFriendRootGui.sm_Instance != null)
			NSceneFriendRootGui.sm_Instance.UpdaeFriendList(FriendListType.Recommend);

        if (NPostSendSelect.sm_Instance != null)
            NPostSendSelect.sm_Instance.UpdateGuiFrame();
	}

	public NFriendInstance FindFriend(FriendListType friendType, string frinedNickName)
	{
		// Recommend and any other type leave this null, so the method returns null for them.
		List<NFriendInstance> friendList = null;

		switch(friendType)
		{
		case FriendListType.GameFriend:
			friendList = m_GameFriendDictionary;
			break;
		case FriendListType.RequestRecv:
			friendList = m_RequestRecvFriendDictionary;
			break;
		case FriendListType.RequestSend:
			friendList = m_RequestSendFriendDictionary;
			break;
		}

		if(friendList == null)
			return null;

		foreach(NFriendInstance _inst in friendList)
		{
			if(_inst == null) continue;

			// Exact, case-sensitive comparison on the nickname; the first match wins.
			if(string.Equals(frinedNickName, _inst.friend_name))
				return _inst;
		}

		return null;
	}

	public int GetFriendCount(FriendListType friendType)
	{
		switch(friendType)
		{
		case FriendListType.GameFriend:
			// Null entries are counted too; Recommend and any other type return 0.
			return m_GameFriendDictionary.Count;

		case FriendListType.RequestRecv:
			return m_RequestRecvFriendDictionary.Count;

		case FriendListType.RequestSend:
			return m_RequestSendFriendDictionary.Count;
		}

		return 0;
	}

    public bool GetDirty(FriendListType friendType)
    {
        // Out-of-range types read as not dirty, so no fetch is triggered for them.
        if ((int)friendType < m_Dirty.Length)
        {
            return m_Dirty[(int)friendType];
        }
        return false;
    }

    /// <summary>
    /// bDirty defaults to false, so a call without it marks the list as fetched.
    /// </summary>
    public void SetDirty(FriendListType friendType, bool bDirty = false)
    {
        if ((int)friendType < m_Dirty.Length)
        {
            m_Dirty[(int)friendType] = bDirty;
        }
    }

    public void UpdateDirtyNotify()
    {
        // Server time is used when a session exists, local time otherwise.
        DateTime dtNow = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
        
        for (int i = 0; i < LastDirtyTime.Length; ++i)
        {
            // Called every frame by the friend root GUI. While a flag stays true, its stamp moves
            // to each call's time, so the ten seconds count from when a panel last cleared it.
            // Example: a flag cleared just after a call at 12:00:00 turns true again on the first
            // call after 12:00:10, and is stamped with that call's time.
            TimeSpan sp = dtNow - LastDirtyTime[i];
            if (sp.TotalSeconds > 10d)
            {
                m_Dirty[i] = true;
            }

            if (m_Dirty[i])
            {
                LastDirtyTime[i] = dtNow;
            }
        }
    }
}
