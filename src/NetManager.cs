/*
 * Keeps two parallel Proud chat client connections, one for community channels and one for guild
 * chat, each with its own proxy, stub, connection parameters and retry state. Start builds both
 * clients and wires their event handlers and server-to-client stubs. Update then pumps each client
 * with FrameMove while it is waiting or connected; otherwise, once a connect has been issued, it
 * counts five-second ticks and reconnects on the third. A completed join sends a logon carrying an
 * encrypted session key, and server replies are forwarded to NChatManager.
 */
using UnityEngine;

public class NetManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so callers must check it for null.
	/// </summary>
	public static NetManager sm_Instance = null;

	Nettention.Proud.NetClient m_netClient;

	/// <summary>
	/// True after a successful join until OnLeaveServer or Disconnect clears it.
	/// </summary>
	bool m_isConnect;
	/// <summary>
	/// True between a successful Connect call and its join callback. While either flag is set,
	/// Update pumps the client instead of counting retries.
	/// </summary>
	bool m_isWait;

	ChatC2S.Proxy m_c2sProxy;
	ChatS2C.Stub m_s2cStub;
	Nettention.Proud.NetConnectionParam m_param;
	/// <summary>
	/// Set by a successful Connect call and cleared only by a successful join, so the retry timer
	/// keeps running after a failed attempt. tryConnectCount counts elapsed five-second ticks, and
	/// fTime accumulates frame time toward the next tick.
	/// </summary>
	private bool try_connect = false;
	private int tryConnectCount = 0;
	float fTime = 0;

#region Guild Communicate
	/// <summary>
	/// The guild members mirror the community ones above and are driven by UpdateGuild and the
	/// _Guild callbacks.
	/// </summary>
	Nettention.Proud.NetClient m_netClient_Guild;

	bool m_isConnect_Guild;
	bool m_isWait_Guild;

	ChatC2S.Proxy m_c2sProxy_Guild;
	ChatS2C.Stub m_s2cStub_Guild;
	Nettention.Proud.NetConnectionParam m_param_Guild;
	private bool try_connect_Guild = false;
	private int tryConnectCount_Guild = 0;
	float fTime_Guild = 0;
#endregion

	/// <summary>
	/// Both connection params carry this as protocolVersion.
	/// </summary>
	System.Guid m_version = new System.Guid("{0x3ae33249,0xecc6,0x4980,{0xbc,0x5d,0x7b,0xa,0x99,0x9c,0x7,0x39}}");

	/// <summary>
	/// Both join handlers send this value as the first logon argument.
	/// </summary>
	string PWD_ = "CHAT_LOGON_PASSWORD";

	string m_user_id = string.Empty;
	public string user_id
	{
		set { m_user_id = value; }
	}

	/// <summary>
	/// Connect_ChatCommunity checks this so that it does not start a second connect while one is
	/// already pending.
	/// </summary>
	public bool IsTryConnect
	{
		get
		{
			return try_connect;
		}
	}

	public bool IsTryConnect_Guild
	{
		get
		{
			return try_connect_Guild;
		}
	}

	public bool IsConnect
	{
		get { return m_isConnect; }
		set { m_isConnect = value; }
	}

	public bool IsConnect_Guild
	{
		get { return m_isConnect_Guild; }
		set { m_isConnect_Guild = value; }
	}

	public bool IsWait
	{
		get { return m_isWait; }
		set { m_isWait = value; }
	}

	/// <summary>
	/// Awake runs before Start, so sm_Instance exists before the clients do. Connect called in that
	/// window does nothing, because m_param is still null.
	/// </summary>
	private void Awake()
	{
		sm_Instance = this;
	}

	protected void Start()
	{
		m_netClient = new Nettention.Proud.NetClient();
		m_c2sProxy = new ChatC2S.Proxy();
		m_s2cStub = new ChatS2C.Stub();

		m_netClient.JoinServerCompleteHandler = OnJoinServerComplete;
		m_netClient.LeaveServerHandler = OnLeaveServer;
		m_netClient.ErrorHandler = OnError;
		m_netClient.WarningHandler = OnWarning;
		m_netClient.InformationHandler = OnInformation;
		m_netClient.ExceptionHandler = OnException;

		m_s2cStub.ResponseLogon = ResponseLogon;
		m_s2cStub.ResponseChannelChange = ResponseChannelChange;
		m_s2cStub.ResponseChat = ResponseChat;
		m_s2cStub.ResponseNotice = ResponseNotice;

		// Attaching them lets the client send the Request calls and dispatch incoming messages to
		// the Response delegates set above.
		m_netClient.AttachProxy(m_c2sProxy);
		m_netClient.AttachStub(m_s2cStub);

		m_isConnect = false;
		m_isWait = false;

		// The param object is reused by every Connect, which only overwrites IP and port, so the
		// protocol version set here persists.
		m_param = new Nettention.Proud.NetConnectionParam();
		m_param.protocolVersion = new Nettention.Proud.Guid(m_version);
		#region Guild Communicate
		m_netClient_Guild = new Nettention.Proud.NetClient();
		m_c2sProxy_Guild = new ChatC2S.Proxy();
		m_s2cStub_Guild = new ChatS2C.Stub();

		m_netClient_Guild.JoinServerCompleteHandler = OnJoinServerComplete_Guild;
		m_netClient_Guild.LeaveServerHandler = OnLeaveServer_Guild;
		m_netClient_Guild.ErrorHandler = OnError_Guild;
		m_netClient_Guild.WarningHandler = OnWarning_Guild;
		m_netClient_Guild.InformationHandler = OnInformation_Guild;
		m_netClient_Guild.ExceptionHandler = OnException_Guild;

		m_s2cStub_Guild.ResponseLogon = ResponseLogon_Guild;
		m_s2cStub_Guild.ResponseChannelChange = ResponseChannelChange_Guild;
		m_s2cStub_Guild.ResponseChat = ResponseChat_Guild;
		m_s2cStub_Guild.ResponseNotice = ResponseNotice_Guild;

		m_netClient_Guild.AttachProxy(m_c2sProxy_Guild);
		m_netClient_Guild.AttachStub(m_s2cStub_Guild);

		m_isConnect_Guild = false;
		m_isWait_Guild = false;

		m_param_Guild = new Nettention.Proud.NetConnectionParam();
		m_param_Guild.protocolVersion = new Nettention.Proud.Guid(m_version);
		#endregion
	}

	/// <summary>
	/// The instance is cleared before disconnecting, and any exception is only logged, so teardown
	/// always finishes.
	/// </summary>
	void OnDestroy()
	{
		Debug.Log("Net Manager Destory");

		sm_Instance = null;
		try
		{
			if(null != m_netClient && m_netClient.HasServerConnection())
			{
				m_netClient.Disconnect();
			}

			if(null != m_netClient_Guild && m_netClient_Guild.HasServerConnection())
			{
				m_netClient_Guild.Disconnect();
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("NetManager: "+e.Message);
		}
	}


	protected void Update()
	{
		// 커뮤니티 접속 체크
		UpdateChannel();
		// 길드 접속 체크
		UpdateGuild();
	}

	/// <summary>
	/// 커뮤니티 접속 체크 
	/// </summary>
	void UpdateChannel()
	{
		// Without a session there are no server addresses, so nothing is pumped or retried. This
		// also stops FrameMove for a client that is already connected.
		if(null == NSession.sm_Session)
		{
			return;
		}

		if(m_isWait || m_isConnect)
		{
			if(null != m_netClient)
			{
				// The handlers wired in Start run from FrameMove, so the join callback that clears
				// m_isWait only arrives while this branch runs.
				m_netClient.FrameMove();
			}
		}
		else if(this.try_connect && !m_isWait && !m_isConnect)
		{
			// For example, at 60 fps each frame adds about 0.0167. Every 5 s fTime resets and the
			// count goes 1, 2, 3; on the third tick, roughly 15 s in, a reconnect is issued and
			// the count returns to 0.
			fTime += Time.deltaTime;
			if(fTime >= 5.0f)
			{
				fTime = 0;
				tryConnectCount++;
				if(tryConnectCount >= 3)
				{
					tryConnectCount = 0;

					if(NSession.sm_Session != null)
					{
						// 같은 서버에 지속적인 접속 시도를 할 경우, 해당 서버가 죽은 서버인지 살아있는 서버인지 모름.
						// 서버가 두 개 이상일 경우 다른 서버로 랜덤으로 접속 시도.
						if(NSession.sm_Session.m_CommunityServerList.Count > 1)
						{
							// The loop draws until the index differs from the current one. With
							// two servers and current index 0, only 1 ends it. If the stored index
							// is already outside the list, the first draw ends it.
							int Index = -1;
							while(true)
							{
								Index = Random.Range(0, NSession.sm_Session.m_CommunityServerList.Count); // max exclusive
								if(Index != NSession.sm_Session.m_ConnectServerIndex || Index >= NSession.sm_Session.m_CommunityServerList.Count)
								{
									break;
								}
							}

							if(Index < NSession.sm_Session.m_CommunityServerList.Count)
							{
								NSession.sm_Session.m_ConnectServerIndex = Index;
								NSession.sm_Session.CommunityServerIP = NSession.sm_Session.m_CommunityServerList[Index];
							}
						}

						// With a single server the branch above is skipped, and the same
						// CommunityServerIP is retried.
						Connect(NSession.sm_Session.CommunityServerIP, NSession.sm_Session.CommunityServerPort);
					}
				}
			}
		}
	}

	/// <summary>
	/// 길드 접속 체크
	/// </summary>
	void UpdateGuild()
	{
		if(null == NSession.sm_Session)
		{
			return;
		}

		if(m_isWait_Guild || m_isConnect_Guild)
		{
			if(null != m_netClient_Guild)
			{
				m_netClient_Guild.FrameMove();
			}
		}
		else if(this.try_connect_Guild && !m_isWait_Guild && !m_isConnect_Guild)
		{
			fTime_Guild += Time.deltaTime;
			if(fTime_Guild >= 5.0f)
			{
				fTime_Guild = 0;
				tryConnectCount_Guild++;
				if(tryConnectCount_Guild >= 3)
				{
					tryConnectCount_Guild = 0;

					// The guild retry happens only while the player has a guild.
					if(NSession.sm_Session != null && NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild)
					{
						if(NSession.sm_Session.m_ChatGuildServerList.Count > 1)
						{
							// Each guild is mapped to a server by GuildSeq modulo the list size,
							// so all members of one guild reach the same server. For example,
							// GuildSeq 7 with 3 servers gives index 1.
							int Index = (int)NGuildInven.sm_Instance.GuildSeq % NSession.sm_Session.m_ChatGuildServerList.Count;

							if(Index < NSession.sm_Session.m_ChatGuildServerList.Count)
							{
								NSession.sm_Session.ChatGuildServerIP = NSession.sm_Session.m_ChatGuildServerList[Index];
							}
						}

						Connect_Guild(NSession.sm_Session.ChatGuildServerIP, NSession.sm_Session.GuildServerPort);
					}
				}
			}
		}
	}

	/// <summary>
	/// This clears m_isConnect only; try_connect and m_isWait keep their values.
	/// </summary>
	public void Disconnect()
	{
		if (null != m_netClient && m_netClient.HasServerConnection())
		{
			m_netClient.Disconnect();
		}

		m_isConnect = false;
	}

	public void DisconnectGuild()
	{
		if(null != m_netClient_Guild && m_netClient_Guild.HasServerConnection())
		{
			m_netClient_Guild.Disconnect();
		}

		m_isConnect_Guild = false;
	}

	/// <summary>
	/// The address is stored in the shared param even when it is empty. The connect is started only
	/// for a non-empty IP. On success the client is marked as waiting and retries are armed; if
	/// Connect throws, the exception is logged and the flags stay unchanged.
	/// </summary>
	public void Connect(string server_ip, ushort port)
	{
		if (null != m_param)
		{
			m_param.serverIP = server_ip;
			m_param.serverPort = port;
		}

		if (null != m_netClient && null != m_param && false == string.IsNullOrEmpty(m_param.serverIP))
		{
			try
			{
				m_netClient.Connect(m_param);
				m_isWait = true;
				try_connect = true;
			}
			catch (System.Exception e)
			{
				Debug.LogError("NetManager: " + e.Message);
			}
		}
	}

	public void Connect_Guild(string server_ip, ushort port)
	{
		if(null != m_param_Guild)
		{
			m_param_Guild.serverIP = server_ip;
			m_param_Guild.serverPort = port;
		}

		if (null != m_netClient_Guild && null != m_param_Guild && false == string.IsNullOrEmpty(m_param_Guild.serverIP))
		{
			try
			{
				m_netClient_Guild.Connect(m_param_Guild);
				m_isWait_Guild = true;
				try_connect_Guild = true;
			}
			catch (System.Exception e)
			{
				Debug.LogError("NetManager: " + e.Message);
			}
		}
	}

	#region C2S
	/// <summary>
	/// While not connected, the request is dropped without any error.
	/// </summary>
	public void ChannelChange(uint channel)
	{
		if (m_isConnect)
		{
			m_c2sProxy.RequestChannelChange(Nettention.Proud.HostID.HostID_Server, Nettention.Proud.RmiContext.ReliableSend, channel);
		}
	}

	public void Chat(string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int master_card = 0, string time = "")
	{
		if (m_isConnect)
		{
			m_c2sProxy.RequestChat(Nettention.Proud.HostID.HostID_Server, Nettention.Proud.RmiContext.ReliableSend, nick_name, chat_type, get_type, chat, index, user_seq, master_card, time);
		}
	}

	/// <summary>
	/// This sends through the guild proxy and is dropped unless the guild join has completed.
	/// </summary>
	public void Chat_Guild(string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int master_card = 0, string time = "")
	{
		if(m_isConnect_Guild)
		{
			m_c2sProxy_Guild.RequestChat(Nettention.Proud.HostID.HostID_Server, Nettention.Proud.RmiContext.ReliableSend, nick_name, chat_type, get_type, chat, index, user_seq, master_card, time);
		}
	}
	#endregion

	#region Callback
	//클라이언트에서 서버로 접속이 되었을 때 불림.
	//접속 실패의 경우 info.errorType으로 종류를 알 수 있음.
	void OnJoinServerComplete(Nettention.Proud.ErrorInfo info, Nettention.Proud.ByteArray replyFromServer)
	{
		if (info.errorType == Nettention.Proud.ErrorType.Ok)
		{
			Debug.Log("Server connection Complete.");
			if (NSession.sm_Session != null)
			{
				long selectChannel = NSession.sm_Session.SelectChannel; //0 일 경우 자동 배정
				if(selectChannel == 0)
				{
					// 자동 채널 배정일 경우 접속한 서버에 속한 채널 리스트 방에만 들어가도록 설정
					int min = NSession.sm_Session.m_ConnectServerIndex * RoomDefine.MAX_ROOM + 1;
					int max = (NSession.sm_Session.m_ConnectServerIndex + 1) * RoomDefine.MAX_ROOM;
					// For example, if MAX_ROOM were 10, server index 1 gives min 11 and max 20.
					// System.Random.Next excludes the maximum, so the channel falls in 11 to 19.
					System.Random rand = new System.Random();
					selectChannel = rand.Next(min, max);
				}
				// The session key is passed through AES256Cipher.AES_encrypt before it is sent as
				// the logon id.
				string s_id = AES256Cipher.AES_encrypt(NSession.sm_Session.SessoinKey);
				m_c2sProxy.RequestLogon(Nettention.Proud.HostID.HostID_Server, Nettention.Proud.RmiContext.ReliableSend, PWD_, selectChannel, s_id);
			}
			// The flags are set even when there is no session and no logon was sent, which ends
			// retrying either way.
			m_isConnect = true;
			try_connect = false;

			tryConnectCount = 0;
		}
		else
		{
			Debug.Log("Server connection failed.");
			Debug.Log(info.ToString());
		}
		// Cleared on both outcomes. After a failure, try_connect is still set, so Update goes back
		// to counting retries.
		m_isWait = false;
	}

	void OnJoinServerComplete_Guild(Nettention.Proud.ErrorInfo info, Nettention.Proud.ByteArray replyFromServer)
	{
		if(info.errorType == Nettention.Proud.ErrorType.Ok)
		{
			Debug.Log("Server connection Complete.");
			if(NSession.sm_Session != null && NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild)
			{
				string s_id = AES256Cipher.AES_encrypt(NSession.sm_Session.SessoinKey);
				// Where the community logon passes a channel, the guild logon passes GuildSeq in
				// that position.
				m_c2sProxy_Guild.RequestLogon(Nettention.Proud.HostID.HostID_Server, Nettention.Proud.RmiContext.ReliableSend, PWD_, (long)NGuildInven.sm_Instance.GuildSeq, s_id);
			}
			m_isConnect_Guild = true;
			try_connect_Guild = false;

			tryConnectCount_Guild = 0;
		}
		else
		{
			Debug.Log("Server connection failed.");
			Debug.Log(info.ToString());
		}
		m_isWait_Guild = false;
	}

	/// <summary>
	/// Neither this handler nor its guild twin sets try_connect, so recovery after a drop relies on
	/// the session coroutine started below.
	/// </summary>
	void OnLeaveServer(Nettention.Proud.ErrorInfo info)
	{
		if (info.errorType != Nettention.Proud.ErrorType.Ok)
		{
			Debug.Log("OnLeaveServer. " + info.ToString());
		}
		m_isConnect = false;

		if(NSession.sm_Session != null)
		{
			// 커뮤니티 접속 실패 처리
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ChatServerList());
		}
	}

	void OnLeaveServer_Guild(Nettention.Proud.ErrorInfo info)
	{
		if(info.errorType != Nettention.Proud.ErrorType.Ok)
		{
			Debug.Log("OnLeaveServer. " + info.ToString());
		}
		m_isConnect_Guild = false;

		if(NSession.sm_Session != null)
		{
			// 길드 채팅 접속 실패 처리
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ChatGuildServerList());
		}
	}

	/// <summary>
	/// Errors, warnings, information and exceptions from both clients are only logged and do not
	/// change connection state.
	/// </summary>
	void OnError(Nettention.Proud.ErrorInfo info)
	{
		Debug.Log("Error : " + info.ToString());
	}

	void OnError_Guild(Nettention.Proud.ErrorInfo info)
	{
		Debug.Log("OnError_Guild : " + info.ToString());
	}

	void OnWarning(Nettention.Proud.ErrorInfo info)
	{
		Debug.Log("OnWarning : " + info.ToString());
	}

	void OnWarning_Guild(Nettention.Proud.ErrorInfo info)
	{
		Debug.Log("OnWarning_Guild : " + info.ToString());
	}

	void OnInformation(Nettention.Proud.ErrorInfo info)
	{
		Debug.Log("OnInformation : " + info.ToString());
	}

	void OnInformation_Guild(Nettention.Proud.ErrorInfo info)
	{
		Debug.Log("OnInformation_Guild : " + info.ToString());
	}

	void OnException(Nettention.Proud.HostID remoteID, System.Exception e)
	{
		Debug.Log("OnException : " + e.ToString());
	}

	void OnException_Guild(Nettention.Proud.HostID remoteID, System.Exception e)
	{
		Debug.Log("OnException_Guild : " + e.ToString());
	}
	#endregion

	#region S2C
	/// <summary>
	/// On success, the room the server assigned is cast to uint, stored as SelectChannel and passed
	/// to NChatManager.Change_Channel. A failed result changes nothing.
	/// </summary>
	bool ResponseLogon(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, ChatResultCode result, long roomId)
	{
		if (result == ChatResultCode.RESULT_SUCCESS)
		{
			NSession.sm_Session.SelectChannel = (uint)roomId;

			NChatManager.Change_Channel(roomId);
		}
		return true;
	}

	bool ResponseLogon_Guild(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, ChatResultCode result, long roomId)
	{

		return true;
	}

	/// <summary>
	/// A successful channel change is handled the same way as a successful logon reply.
	/// </summary>
	bool ResponseChannelChange(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, ChatResultCode result, long roomId)
	{
		if (result == ChatResultCode.RESULT_SUCCESS)
		{
			NSession.sm_Session.SelectChannel = (uint)roomId;

			NChatManager.Change_Channel(roomId);
		}
		return true;
	}

	bool ResponseChannelChange_Guild(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, ChatResultCode result, long roomId)
	{

		return true;
	}

	/// <summary>
	/// Each incoming message is copied into a new tsChatData and handed to NChatManager.
	/// </summary>
	bool ResponseChat(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt)
	{
		NChatManager.Add_Chat(new tsChatData
		{
			nick_name = nick_name,
			seq = user_seq,
			chat_type = chat_type,
			get_type = get_type,
			chat = chat,
			index = index,
			master_card_index = card_index,
			chat_dt = chat_dt,
		}, true);

		return true;

	}

	bool ResponseChat_Guild(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt)
	{
		NChatManager.Add_Chat_Guild(new tsChatData
		{
			nick_name = nick_name,
			seq = user_seq,
			chat_type = chat_type,
			get_type = get_type,
			chat = chat,
			index = index,
			master_card_index = card_index,
			chat_dt = chat_dt,
		});

		return true;
	}

	/// <summary>
	/// Both notice handlers call the same Add_Notice, so guild notices share the community notice
	/// path.
	/// </summary>
	bool ResponseNotice(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string notice, int interval)
	{
		NChatManager.Add_Notice(notice, interval);

		return true;
	}
	bool ResponseNotice_Guild(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string notice, int interval)
	{
		NChatManager.Add_Notice(notice, interval);

		return true;
	}
	#endregion

	/// <summary>
	/// This derives the server from the stored channel, the inverse of the range built on join. For
	/// example, if MAX_ROOM were 10, channel 25 gives (25 - 1) / 10 = 2. The old connection is
	/// dropped and a new one started only when no attempt is pending.
	/// </summary>
	public void Connect_ChatCommunity()
	{
		if(false == IsConnect)
		{
			if(NSession.sm_Session.SelectChannel > 0)
			{
				int Index = ((int)NSession.sm_Session.SelectChannel - 1) / RoomDefine.MAX_ROOM;
				if(Index < NSession.sm_Session.m_CommunityServerList.Count)
				{
					NSession.sm_Session.m_ConnectServerIndex = Index;
					NSession.sm_Session.CommunityServerIP = NSession.sm_Session.m_CommunityServerList[Index];
				}
			}

			if(false == IsTryConnect)
			{
				Disconnect();
				
				Connect(NSession.sm_Session.CommunityServerIP, NSession.sm_Session.CommunityServerPort);
			}
		}
	}

	/// <summary>
	/// This picks the guild server by the same GuildSeq modulo rule as UpdateGuild, then reconnects
	/// only when no guild attempt is pending.
	/// </summary>
	public void Connect_ChatGuild()
	{
		if(false == IsConnect_Guild)
		{
			int Index = (int)NGuildInven.sm_Instance.GuildSeq % NSession.sm_Session.m_ChatGuildServerList.Count;

			if(Index < NSession.sm_Session.m_ChatGuildServerList.Count)
			{
				NSession.sm_Session.ChatGuildServerIP = NSession.sm_Session.m_ChatGuildServerList[Index];
			}

			if(false == IsTryConnect_Guild)
			{
				DisconnectGuild();
				
				Connect_Guild(NSession.sm_Session.ChatGuildServerIP, NSession.sm_Session.GuildServerPort);
			}
		}
	}
}

/// <summary>
/// Holds one chat message. The default constructor fills every string with empty rather than null,
/// and the second constructor copies field by field.
/// </summary>
public class tsChatData
{
	public string nick_name;
	public string seq;
	public byte chat_type;
	public byte get_type;
	public string chat;
	public int index;
	public int master_card_index;
	public string chat_dt;

	public tsChatData()
	{
		nick_name = string.Empty;
		seq = string.Empty;
		chat_type = 0;
		get_type = 0;
		chat = string.Empty;
		index = 0;
		master_card_index = 0;
		chat_dt = string.Empty;
	}

	public tsChatData(tsChatData originalData)
	{
		nick_name = originalData.nick_name;
		seq = originalData.seq;
		chat_type = originalData.chat_type;
		get_type = originalData.get_type;
		chat = originalData.chat;
		index = originalData.index;
		master_card_index = originalData.master_card_index;
		chat_dt = originalData.chat_dt;
	}
}
