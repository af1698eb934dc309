/*
 * Shows one of NFriendInven's friend lists in a scroll view and drives its refresh and the bulk
 * honor sending. Refresh_SendPacket is throttled by IsSendReady and either requests a dirty list
 * from the server or asks the friend root GUI to redraw, which comes back here as UpdateGui.
 * UpdateGui sorts the shared list in place, builds one row per entry and updates the count label.
 * The high/low order flag and the send-all confirmation flag are static, so all panels share them.
 * Sending honor to all handles at most one friend per coroutine run, behind yes/no prompts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NFriendListBaseGui : NAddScrollViewItem 
{
	/// <summary>
	/// Picks which NFriendInven list this panel shows and which request Refresh_SendPacket sends.
	/// The root GUI finds panels by this type's integer value in its m_FriendListGuis array.
	/// </summary>
	public FriendListType m_FriendType;

	/// <summary>
	/// Static, so the order chosen on one panel applies to every panel. When true, later access
	/// times sort first.
	/// </summary>
	[HideInInspector] public static bool m_IsLow = false;
	/// <summary>
	/// Static. Set once the user confirms sending at the honor cap; from then on UpdateAllSendHonor
	/// sends without asking again.
	/// </summary>
	[HideInInspector] public static bool m_IsAllSendHonor = false;

	enum SortType
	{
		SortTime,
		SortName,
	}

	/// <summary>
	/// Defaults to SortTime, the enum's first member.
	/// </summary>
	SortType m_SortType;

    public UILabel m_FriendCount;
    public UIToggle m_ToggleHighLow;

    public float m_WaitRefreshTime = 5.0f;
    /// <summary>
    /// MinValue means never refreshed, so the first refresh always passes the throttle.
    /// </summary>
    DateTime LastUpdateTime = DateTime.MinValue;
    public bool IsSendReady
    {
        get
        {
            // Server time is preferred so the wait compares against the same clock that
            // Refresh_SendPacket stamps.
            DateTime dtNow = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
            // Example: a refresh stamped at 10:00:00 with the default 5 seconds makes the panel
            // ready again from 10:00:05, that instant included.
            DateTime dtReady = LastUpdateTime.AddSeconds(m_WaitRefreshTime);
            if (dtReady <= dtNow)
            {
                return true;
            }
            return false;
        }
    }

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}

    public NFriendInfoBaseGui FindFriendInfo(string friend_id)
    {
        // An empty or null id returns null without scanning. Otherwise every grid child is
        // checked, active or not, and the first row bound to that friend_id is returned.
        if (!string.IsNullOrEmpty(friend_id))
        {
            for (int i = 0; i < mGrid.transform.childCount; i++)
            {
                GameObject go = mGrid.transform.GetChild(i).gameObject;
                if (go == null)
                    continue;

                NFriendInfoBaseGui baseGui = go.GetComponent<NFriendInfoBaseGui>();
                if (baseGui != null)
                {
                    if (baseGui.m_FriendInstanace != null && string.Equals(baseGui.m_FriendInstanace.friend_id, friend_id))
                    {
                        return baseGui;
                    }
                }
            }
        }
        return null;
    }

    public void ResetLastUpdateTime()
    {
        // Lets the next Refresh_SendPacket skip the wait.
        LastUpdateTime = DateTime.MinValue;
    }

    public void UpdaeFriendInfo(NFriendInstance updatefriendInfo)
    {
        if(updatefriendInfo == null)
        {
            return;
        }
        
        // Rebinds matching rows in place without rebuilding or re-sorting the list. Every row with
        // that friend_id is updated, not just the first.
        for (int i = 0; i < mGrid.transform.childCount; i++)
		{
			GameObject go = mGrid.transform.GetChild(i).gameObject;
			if(go == null)
				continue;

			NFriendInfoBaseGui baseGui = go.GetComponent<NFriendInfoBaseGui>();
			if(baseGui != null)
            {
                if (baseGui.m_FriendInstanace != null && string.Equals(baseGui.m_FriendInstanace.friend_id, updatefriendInfo.friend_id))
                {
                    baseGui.SetFriendInst(updatefriendInfo);
                }
            }
		}
    }
	
	public void UpdateGui()
	{
        // A hidden panel keeps its rows as built until it is shown and refreshed again.
        if (!gameObject.activeSelf)
            return;

		UnActiveChild();
		
		// 서버 요청 패킷에 대한 응답이 없다면,아래의 코드는 처리되서는 안된다.
		if(mScrollView == null) return;

		// Counts only rows that got a NFriendInfoBaseGui, so null entries and failed row creation
		// are left out of the label.
		int childCount = 0;
		
		List<NFriendInstance> friendList = null;

		switch(m_FriendType)
		{
		case FriendListType.GameFriend:
			friendList = NFriendInven.sm_Instance.m_GameFriendDictionary;
			break;
		case FriendListType.RequestRecv:
			friendList = NFriendInven.sm_Instance.m_RequestRecvFriendDictionary;
			break;
		case FriendListType.RequestSend:
			friendList = NFriendInven.sm_Instance.m_RequestSendFriendDictionary;
			break;
		case FriendListType.Recommend:
			friendList = NFriendInven.sm_Instance.m_RecommendFriendDictionary;
			break;
		// Any other type shows the game-friend list.
		default:
			friendList = NFriendInven.sm_Instance.m_GameFriendDictionary;
			break;
		}

		if(friendList != null)
		{
			// Sorts NFriendInven's list itself, so the new order stays for every other reader. For
			// time: when a is later than b, the comparator returns -1 if m_IsLow is set, putting
			// later times first, and 1 otherwise, giving ascending order. Names always sort
			// ascending by string.CompareTo. A null entry compares equal to anything.
			friendList.Sort((a, b) => 
			{
				if(a != null && b != null)
				{
					switch(m_SortType)
					{
					case SortType.SortTime:
						{
							if(a.friend_last_access_time > b.friend_last_access_time)
								return m_IsLow ? -1 : 1;

							if(a.friend_last_access_time < b.friend_last_access_time)
								return m_IsLow ? 1 : -1;

							return 0;
						}

					case SortType.SortName:
						{
							if(a.friend_name.CompareTo(b.friend_name) < 0)
								return -1;

							if(a.friend_name.CompareTo(b.friend_name) > 0)
								return 1;

							return 0;
						}
						
					default:
						return 0;
					}
				}

				return 0;
			});

			if(friendList.Count > 0)
			{
				foreach(var friendInst in friendList)
				{
					if(friendInst == null) continue;

					GameObject go = AddItemSelf();
					if(go != null)
					{
						go.SetActive(true);
						NFriendInfoBaseGui baseGui = go.GetComponent<NFriendInfoBaseGui>();
						if(baseGui)
						{
							// The type is set before binding so the row knows which list it
							// belongs to.
							baseGui.m_FriendType = m_FriendType;
							
							baseGui.SetFriendInst(friendInst);

							// NguiNew
							// UIAnchor
							UIRect rc = baseGui.GetComponent<UIRect>();
							// Anchoring the row's left and right edges to the scroll view and
							// updating once stretches it to the view's width. Clearing the anchor
							// afterwards keeps that width without further anchor updates.
							rc.leftAnchor.target = mScrollView.transform;
							rc.rightAnchor.target = mScrollView.transform;
							rc.ResetAnchors();
							rc.UpdateAnchors();
							// NguiNew
							rc.SetAnchor((Transform)null);
							
							childCount++;
						}
					}
				}

				// Runs only when the list had entries.
				ResetPosition();
			}
		}

		// Shows the bound row count against the cap for that list type. Friends and the two
		// request lists each have a cap; Recommend and any other type blank the label.
		if(m_FriendCount != null)
		{
			switch(m_FriendType)
			{
			case FriendListType.GameFriend:
				m_FriendCount.text = string.Format(NUtil.Localize("Fomat_Friend_Count"), 
					childCount, NConstantsCS.Friend.FriendMaxCount);
				break;

			case FriendListType.RequestRecv:
				{
					m_FriendCount.text = string.Format(NUtil.Localize("Fomat_Friend_Count"), 
						childCount, NConstantsCS.Friend.RequestMaxCount);
				}
				break;

			case FriendListType.RequestSend:
				{
					m_FriendCount.text = string.Format(NUtil.Localize("Fomat_Friend_Count"), 
						childCount, NConstantsCS.Friend.RequestMaxCount);
				}
				break;

			default:
				m_FriendCount.text = string.Empty;
				break;
			}
		}
	}

	public void Refresh_SendPacket()
	{
        // Check
        if (IsSendReady == false)
            return;

		switch(m_FriendType)
		{
		case FriendListType.GameFriend:
            // A dirty list clears its flag before the request, so a second panel refresh does not
            // send it again. A clean list only redraws from the cached data through the root GUI.
            if (NFriendInven.sm_Instance.GetDirty(FriendListType.GameFriend))
            {
                NFriendInven.sm_Instance.SetDirty(FriendListType.GameFriend, false);
                NFriendInven.sm_Instance.SendPacket_FriendList();
            }
            else
            {
                if (NSceneFriendRootGui.sm_Instance != null)
                    NSceneFriendRootGui.sm_Instance.UpdaeFriendList(m_FriendType);
            }
			break;
		case FriendListType.RequestRecv:
            if (NFriendInven.sm_Instance.GetDirty(FriendListType.RequestRecv))
            {
                NFriendInven.sm_Instance.SetDirty(FriendListType.RequestRecv, false);
                NFriendInven.sm_Instance.SendPacket_FriendRequestRecvList();
            }
            else
            {
                if (NSceneFriendRootGui.sm_Instance != null)
                    NSceneFriendRootGui.sm_Instance.UpdaeFriendList(m_FriendType);
            }
			break;
		case FriendListType.RequestSend:
            if (NFriendInven.sm_Instance.GetDirty(FriendListType.RequestSend))
            {
                NFriendInven.sm_Instance.SetDirty(FriendListType.RequestSend, false);
                NFriendInven.sm_Instance.SendPacket_FriendRequestSendList();
            }
            else
            {
                if (NSceneFriendRootGui.sm_Instance != null)
                    NSceneFriendRootGui.sm_Instance.UpdaeFriendList(m_FriendType);
            }
			break;
		case FriendListType.Recommend:
            if (NFriendInven.sm_Instance.GetDirty(FriendListType.Recommend))
            {
                NFriendInven.sm_Instance.SetDirty(FriendListType.Recommend, false);
                NFriendInven.sm_Instance.SendPacket_FriendRecommendList();
            }
            else
            {
                if (NSceneFriendRootGui.sm_Instance != null)
                    NSceneFriendRootGui.sm_Instance.UpdaeFriendList(m_FriendType);
            }
            break;
        }

        // Stamped even when only a redraw happened, so any refresh starts the wait.
        LastUpdateTime = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
    }
	
	public void OnClick_SortLastAccessTime()
	{
		m_SortType = SortType.SortTime;

        // NguiNew::Bind으로서는 토글의 액션보다 GUI갱신이 빨리 일어난다.
        if (m_ToggleHighLow != null)
        {
            m_IsLow = m_ToggleHighLow.value;
        }
        UpdateGui();
	}

	public void OnClick_SortName()
	{
		m_SortType = SortType.SortName;

		UpdateGui();
	}
	
	public void SendPacket_AllSendHonorYes()
	{
		// Callback named in the cap prompt. Setting the static flag first lets later
		// UpdateAllSendHonor calls skip the prompt.
		m_IsAllSendHonor = true;
		StartCoroutine(SendPacket_AllSendHonor());
	}

	public IEnumerator SendPacket_AllSendHonor()
	{
		// A wait popup shows, then a one-second pause runs before the request starts.
		NPopupMessageBox.OpenPopupMessageBox(NUtil.Localize("SystemMSG_WaitForServer"), true, false);
		yield return new WaitForSeconds(1.0f);

		List<NFriendInstance> friendList = NFriendInven.sm_Instance.m_GameFriendDictionary;
		if(friendList != null)
		{
			foreach(var friendInst in friendList)
			{
				if(friendInst == null) continue;
				
				// Stops at the first friend ready for honor, so each run sends at most one. If
				// there is no session, the loop moves on without sending.
				if(friendInst.IsSendHonorReady())
				{
					if(NSession.sm_Session != null)
					{
						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendSendHonor(friendInst.friend_id, true));
						break;
					}
				}
			}
		}
	}

	public bool IsPossibleSendHonorFriend()
	{
		// True as soon as any non-null game friend reports IsSendHonorReady; false for an empty
		// list.
		List<NFriendInstance> friendList = NFriendInven.sm_Instance.m_GameFriendDictionary;
		if(friendList != null)
		{
			foreach(var friendInst in friendList)
			{
				if(friendInst == null) continue;
				
				if(friendInst.IsSendHonorReady())
				{
					return true;
				}
			}
		}

		return false;
	}

	public void UpdateAllSendHonor()
	{
		// Sends the next one straight away if the user already confirmed at the cap or is still
		// below HONOR_CNT_MAX. Otherwise it asks first, and its yes goes to
		// SendPacket_AllSendHonorYes.
		if(m_IsAllSendHonor || NUserInstance.sm_Instance.Honor < NConstantsCS.WealthDefine.HONOR_CNT_MAX)
		{
			StartCoroutine(SendPacket_AllSendHonor());
		}
		else
		{
			string msg = string.Format(NUtil.Localize("Message_Friend_SendHonorMax"));
			
			NYNMessageBox.OpenMessageBox 
				(
				NUtil.Localize("Label_Common_Notify"), 
				msg, 
				this, 
				"SendPacket_AllSendHonorYes", 
				null, 
				string.Empty
				);
		}
	}
	
	public void OnClick_AllSendHonor()
	{
		// Only the game-friend panel acts; for other types the click does nothing.
		switch(m_FriendType)
		{
		case FriendListType.GameFriend:
			{
				if(IsPossibleSendHonorFriend())
				{
					// Below the cap, the confirmation's yes goes to UpdateAllSendHonor. At the
					// cap, the cap message's yes goes to SendPacket_AllSendHonorYes, which also
					// sets the static flag.
					if(NUserInstance.sm_Instance.Honor < NConstantsCS.WealthDefine.HONOR_CNT_MAX)
					{
						// 목록을 순회하면서 명예 보내기 시도.
						NYNMessageBox.OpenMessageBox 
							(
							NUtil.Localize("Label_Common_Notify"), 
							NUtil.Localize("Message_Friend_SendHonorToAll"), 
							this, 
							"UpdateAllSendHonor", 
							null, 
							string.Empty
						);
					}
					else
					{
						NYNMessageBox.OpenMessageBox 
							(
							NUtil.Localize("Label_Common_Notify"), 
							NUtil.Localize("Message_Friend_SendHonorMax"), 
							this, 
							"SendPacket_AllSendHonorYes", 
							null, 
							string.Empty
						);
					}
				}
				else
				{
					// 보낼 수 있는 명예 패킷이 없습니다.
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
						NUtil.Localize("Message_Friend_NoFriendToHonor"), null, string.Empty);
				}
			}
			break;
		}
	}
}
