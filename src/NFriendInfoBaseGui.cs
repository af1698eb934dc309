/*
 * Holds a friend's data and drives one friend list row. NFriendInstance copies a NetFriendInfo and
 * applies a 24-hour cooldown on sending honor, measured in server time. NFriendInfoBaseGui draws
 * the row from an instance given to SetFriendInst, updates the last-access label each frame, and
 * routes each button through a yes/no box that names a SendPacket_* method, which starts the
 * matching session coroutine.
 */
using UnityEngine;
using System;

public class NFriendInstance
{
	public string	friend_id;
	public string	friend_name;
	public int		friend_leader;
	public uint		friend_user_exp;
	public DateTime friend_last_access_time;
	public DateTime friend_send_coin_time;
	public DateTime friend_shield_time;

	/// <summary>
	/// A null argument leaves the fields unchanged. friend_shield_time is not set here. The leader
	/// card index is converted to int.
	/// </summary>
	public void UpdateInstNet(NetFriendInfo instNet)
	{
		if(instNet != null)
		{
			this.friend_id = instNet.user_seq;
			this.friend_name = instNet.nick_name;
			this.friend_user_exp = instNet.user_exp;
			this.friend_leader = Convert.ToInt32(instNet.master_card_index);
			this.friend_last_access_time = instNet.last_access_date;
			this.friend_send_coin_time = instNet.last_send_honor_date;
		}
	}


	/// <summary>
	/// Ready once a full day has passed since the last send, measured by server time. For example,
	/// a send at 10:00 checked at 09:30 the next day leaves 30 minutes, so it returns false.
	/// </summary>
	public bool IsSendHonorReady()
	{
		TimeSpan	DayCheck = new TimeSpan(1, 0, 0, 0);
		DateTime	tomorrow = this.friend_send_coin_time + DayCheck;

		TimeSpan	frinedTime = tomorrow - NSession.sm_Session.GetServerTimeNow();
		if (frinedTime.TotalSeconds > 0)
		{
			return false;
		}

		return true;
	}
}



public class NFriendInfoBaseGui : MonoBehaviour
{
	public	FriendListType		m_FriendType;
	public	NFriendInstance		m_FriendInstanace;
	public UIButton				m_btnSendHonor;
	public UISprite				m_spDisHonorIcon;
	public UISprite				m_spIcon;
	public UILabel				m_txtName;
	public UILabel				m_txtLastAccessTime;	// 마지막 접속 시간
	public UILabel				m_txtLastCoinTime;		// Coin을 보낸 시간

// MonoBehaviour Functions
	// Use this for initialization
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

// Public Functions
	public void SetFriendInst(NFriendInstance friendInst)
	{
		// Needs both a session, for server time, and an instance. Otherwise the row keeps its
		// previous data.
		if (NSession.sm_Session == null || friendInst == null)
		{
			return;
		}

		DateTime NowTime = NSession.sm_Session.GetServerTimeNow();

		m_FriendInstanace = friendInst;

		// Leader Card Icon
		if (m_spIcon)
		{
			NCardData cardData = NDataManager.sm_Instance.FindCardData(m_FriendInstanace.friend_leader);
			if (null != cardData)
			{
				m_spIcon.atlas = cardData.GetCardAtlas();
				m_spIcon.spriteName = cardData.GetCardSpriteName();
			}
		}
		// Nickname
		if (m_txtName)
		{
			m_txtName.text = m_FriendInstanace.friend_name;
		}

		if(null != m_btnSendHonor)
		{
			// Same 24-hour rule as IsSendHonorReady. While it is running, the button is disabled,
			// the disabled icon is shown and the remaining time is displayed.
			DateTime friendTime = m_FriendInstanace.friend_send_coin_time;
			TimeSpan DayCheck = new TimeSpan(1, 0, 0, 0);
			friendTime = friendTime + DayCheck;

			TimeSpan timer = friendTime - NowTime;
			bool isEnable = true;

			string strTime = string.Empty;

			if (timer.TotalSeconds > 0)
			{
				isEnable = false;

				// Shows only the largest non-zero unit. For example, 5 h 20 m shows the hour
				// format with 5. Under one minute left, the label is shown but stays empty.
				if(timer.Days > 0)
				{
					strTime = string.Format(NUtil.Localize("Time_Value_Day"), timer.Days);
				}
				else if (timer.Hours > 0)
				{
					strTime = string.Format(NUtil.Localize("Time_Value_Hour"), timer.Hours);
				}
				else if(timer.Minutes > 0)
				{
					strTime = string.Format(NUtil.Localize("Time_Value_Minute"), timer.Minutes);
				}
			}

			m_btnSendHonor.isEnabled = isEnable;

			if( m_spDisHonorIcon != null)
			{
				m_spDisHonorIcon.gameObject.SetActive(!isEnable);
			}

			if (m_txtLastCoinTime != null)
			{ 
				m_txtLastCoinTime.gameObject.SetActive(!isEnable);
				m_txtLastCoinTime.text = strTime;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Reads m_FriendInstanace without a check, so an instance must be assigned before the
		// label can update. Without a session it measures against local time.
		if (m_txtLastAccessTime)
		{
			DateTime now = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
			TimeSpan repeatTime = now - m_FriendInstanace.friend_last_access_time;

			if (m_FriendType == FriendListType.Recommend)
			{
				// Recommend rows put the elapsed time on its own line. The other list types keep
				// it on the same line.
				m_txtLastAccessTime.text = NUtil.Localize("Fomat_Friend_LastAccessTime") + "\n" + NUtil.GetTimeString(repeatTime);
			}
			else
			{
				m_txtLastAccessTime.text = NUtil.Localize("Fomat_Friend_LastAccessTime") + " " + NUtil.GetTimeString(repeatTime);
			}
		}
	}

// Public Functions
	// 친구 초대 요청 1
	public void SendPacket_FriendInviteSend()
	{
		// Each SendPacket_* method is called by name from the confirm box, so renaming one must
		// also change the matching string in its OnClick_* handler.
		if (NSession.sm_Session != null && m_FriendInstanace != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendInviteSend(m_FriendInstanace.friend_id, string.Empty));
		}
	}

	public void OnClick_FriendInviteSend()
	{
		// 친구 목록 , 요청 목록 개수 체크
		if (NFriendInven.sm_Instance)
		{	// 나의 친구 목록이 가득 차는 경우
			// Checks the own friend limit first, then the sent-request limit, and stops at the
			// first one that is full.
			if (NFriendInven.sm_Instance.m_GameFriendDictionary.Count >= NConstantsCS.Friend.FriendMaxCount)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_FRIEND_MY_FRIEND_LIST_MAX"));
				return;
			}
			// 내가 친구 요청을 한 목록이 가득 차는 경우
			else if (NFriendInven.sm_Instance.m_RequestSendFriendDictionary.Count >= NConstantsCS.Friend.RequestMaxCount)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_FRIEND_MY_REQUEST_SEND_LIST_MAX"));
				return;
			}
		}

		if (m_FriendInstanace != null)
		{
			string message = string.Format(NUtil.Localize("Message_Friend_RequestSend"), m_FriendInstanace.friend_name);
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), message, this, "SendPacket_FriendInviteSend");
		}
	}

	// 친구 초대 수락 2
	public void SendPacket_FriendInviteAccept()
	{
		if (NSession.sm_Session != null && m_FriendInstanace != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendInviteAccept(m_FriendInstanace.friend_id));
		}
	}

	public void OnClick_FriendInviteAccept()
	{
		if (m_FriendInstanace != null)
		{
			string message = string.Format(NUtil.Localize("Message_Friend_InviteAccept"), m_FriendInstanace.friend_name);
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), message, this, "SendPacket_FriendInviteAccept");
		}
	}

	// 친구 삭제 3
	public void SendPacket_FriendDelete()
	{
		if (NSession.sm_Session != null && m_FriendInstanace != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendDelete(m_FriendInstanace.friend_id));
		}
	}

	public void OnClick_FriendDelete()
	{
		if (m_FriendInstanace != null)
		{
			string message = string.Format(NUtil.Localize("Message_Friend_Delete"), m_FriendInstanace.friend_name);
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), message, this, "SendPacket_FriendDelete");
		}
	}

	// 친구 초대 거부 5
	public void SendPacket_FriendInviteReject()
	{
		if (NSession.sm_Session != null && m_FriendInstanace != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendInviteReject(m_FriendInstanace.friend_id));
		}
	}

	public void OnClick_FriendInviteReject()
	{
		if (m_FriendInstanace != null)
		{
			string message = string.Format(NUtil.Localize("Message_Friend_InviteReject"), m_FriendInstanace.friend_name);
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), message, this, "SendPacket_FriendInviteReject");
		}
	}

	// 친구 초대 취소 6
	public void SendPacket_FriendInviteCancel()
	{
		if (NSession.sm_Session != null && m_FriendInstanace != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendInviteCancel(m_FriendInstanace.friend_id));
		}
	}

	public void OnClick_FriendInviteCancel()
	{
		if (m_FriendInstanace != null)
		{
			string message = string.Format(NUtil.Localize("Message_Friend_InviteCancel"), m_FriendInstanace.friend_name);
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), message, this, "SendPacket_FriendInviteCancel");
		}
	}

	// 친구 명예 보내기
	public void SendPacket_FriendSendHonor()
	{
		if (NSession.sm_Session != null && m_FriendInstanace != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendSendHonor(m_FriendInstanace.friend_id, false));
		}
	}

	public void OnClick_FriendSendHonor()
	{
		if (m_FriendInstanace != null && NUserInstance.sm_Instance != null)
		{
			// Both branches confirm the same send. Only the message changes when the player's own
			// Honor is at or above the cap.
			if(NUserInstance.sm_Instance.Honor < NConstantsCS.WealthDefine.HONOR_CNT_MAX)
			{
				string message = string.Format(NUtil.Localize("Message_Friend_SendHonor"), m_FriendInstanace.friend_name);
				NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), message, this, "SendPacket_FriendSendHonor");
			}
			else
			{
				string message = string.Format(NUtil.Localize("Message_Friend_SendHonorMax"));
				NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), message, this, "SendPacket_FriendSendHonor");
			}
		}
	}

	// Visit
	public void OnClick_Visit()
	{
		if (m_FriendInstanace != null && NSession.sm_Session != null)
		{
			// The friend id is stored as a string and converted to an unsigned long for the visit
			// request.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Visit(NEncoder.StrToULong(m_FriendInstanace.friend_id), m_FriendInstanace.friend_name, TroopType.Troop_Pvp));
		}
	}

	// Pvp
	public void OnClick_Pvp()
	{
		// Stores the friend for the PvP setup and sets the static title texts before pushing the
		// ready dialog.
		if (NVisitInven.sm_Instance != null)
		{
			NVisitInven.sm_Instance.PvpFriendInst = m_FriendInstanace;
		}

		NPanelGameReadyGui.sm_titleName = NUtil.Localize("Label_Challenge_Ready");
		NPanelGameReadyGui.sm_troopName = NUtil.Localize("Label_Challenge_Mode");

		NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/raid/NPanelGameReadyGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}

	public void OnClick_SendMessge()
	{
		if (m_FriendInstanace == null)
			return;

		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostSendBoxPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if (obj != null)
		{
			NPostSendMessage postSend = obj.GetComponent<NPostSendMessage>();
			if (postSend != null)
			{
				// Only id, name and leader card are copied into the packet object handed to the
				// post dialog.
				NetFriendInfo friendInst = new NetFriendInfo();
				friendInst.user_seq = m_FriendInstanace.friend_id;
				friendInst.nick_name = m_FriendInstanace.friend_name;
				friendInst.master_card_index = (UInt32)m_FriendInstanace.friend_leader;
				
				postSend.UpdateSetPost(friendInst);
			}
		}
	}
}
