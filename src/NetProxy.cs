/*
 * Sends each web request as an HTTP POST to a server base address plus the packet's containing
 * class name, then turns the JSON reply into a typed response. CoSendOperation holds per-send
 * state: the WWW handle, callbacks, retry count, done and force-remove flags, and the time of the
 * last dispose. NetProxy builds the JSON body and optionally AES-encrypts it. It then runs either
 * once as a coroutine through CoSend or through repeated Update calls, which start the request,
 * retry transport errors up to a limit, and route the reply through WebResultCodeHandler to the
 * success or failure callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Newtonsoft.Json;          // JSON.NET plug-in DLL
using Debug = UnityEngine.Debug;

/// <summary>
/// Also an IEnumerator whose MoveNext stays true until IsDone, so a coroutine that yields it waits
/// for the reply; Current is always null.
/// </summary>
public class CoSendOperation : IEnumerator
{
    protected string packetSeq;
	protected WWW sender_www = null;
	protected Action recvHandler = null;
    protected Action recvFailHandler = null;

	protected bool send_dirty = false;
	protected bool recvDone = false;

	protected ushort try_count = 0;
	protected bool is_force_remove = false;
	
	/// <summary>
	/// MinValue means never disposed, which lets the first send go out at once; Dispose stamps the
	/// current time here.
	/// </summary>
	protected DateTime disposeTime = DateTime.MinValue;
    protected bool use_screen_cover;


    public CoSendOperation()
    {
        use_screen_cover = true;
    }

    public string Seq
    {
        get { return packetSeq; }
    }

    #region IEnumerator
    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        return !IsDone();
    }

    public void Reset()
    {
    }
    #endregion

    public ushort TryCount
	{
		get { return try_count; }
		set { try_count = value; }
	}

	public DateTime DTime
	{
		get { return disposeTime; }
		protected set { disposeTime = value; }
	}
	
    public bool PossibleSend
    {
        // True when never disposed, or when SEND_WAIT_SEC seconds have passed since the last
        // Dispose; with a wait of 3 and a dispose at time t, sending may resume at t+3.
        get { return (disposeTime == DateTime.MinValue || (DateTime.Now - disposeTime).TotalSeconds >= NConstantsCS.CommunicationContract.SEND_WAIT_SEC); }
    }

	/// <summary>
	/// The base version never reports completion; NetProxy overrides it.
	/// </summary>
	public virtual bool Update ()
	{
		return false;
	}
	
	public virtual bool IsDone()
	{
		return recvDone;
	}

	public virtual bool IsForceRemove()
	{
		return is_force_remove;
	}

	protected WWW SendWWW
	{
		get { return sender_www; }
	}

	public bool IsSend
	{
		get { return send_dirty; }
	}
    /// <summary>
    /// 통신 시작부터 종료까지, 로딩 화면을 보여줄 건지 아닌지에 대한 변수
    /// </summary>
    public bool IsScreenCover
    {
        get { return use_screen_cover; }
        set { use_screen_cover = value; }
    }
    /// <summary>
    /// 패킷보내고 난 후 남은 찌꺼기(?) 처리해줌
    /// </summary>
    public void Dispose()
    {
        if (sender_www != null)
        {
            sender_www.Dispose();
        }

        sender_www = null;
        // Stamping DTime makes PossibleSend false until the wait passes, which spaces out the
        // resends in Update.
        DTime = DateTime.Now;
    }
} // end CoSendOperation

public abstract class NetProxy<TSend, TRecv> : CoSendOperation, IWebPacket
    where TSend : RequestPacketHeader, new()
    where TRecv : ResponsePacketHeader, new()
{
    /// <summary>
    /// Send defaults to CoSender, so calling Send hands this operation to the session instead of
    /// posting directly.
    /// </summary>
    public delegate void SendStrategy(Action RecvHandler, Action RecvFailHandler = null);

    TSend sendPacket_ = null;
    TRecv recvPacket_ = null;
    string packetName_ = string.Empty;  // 패킷 명

    public SendStrategy Send;
    public NServerType serverType_ = NServerType.Server_Game;

    public NetProxy()
        : base()
    {
        Send = CoSender;

        sendPacket_ = new TSend();
        recvPacket_ = new TRecv();

        // For WebPacket.ExchangeGold.Request this yields "ExchangeGold", appended to the server
        // base URL; the request type must be nested, since DeclaringType is null for a top-level
        // type.
        packetName_ = sendPacket_.GetType().DeclaringType.Name;

        // Seq is just the packet name and appears in log lines.
        packetSeq = packetName_;
        sendPacket_.session_key = NSession.sm_Session.SessoinKey;
        sendPacket_.cookie = NApplication.m_Cookie;
        serverType_ = NServerType.Server_Game;
    }

    public TSend SendPacket
    {
        set { sendPacket_ = value; }
        get { return sendPacket_; }
    }

    public TRecv RecvPacket
    {
        set { recvPacket_ = value; }
        get { return recvPacket_; }
    }

    private string BuildPacket() // 보낼 패킷 데이터 생성
    {
        // Null fields and fields at their default value are left out, so a uint of 0 or a false
        // bool is not sent; a missing field then stands for its default.
        JsonSerializerSettings setting = new JsonSerializerSettings()
        {
            DefaultValueHandling = DefaultValueHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore
        };
        string sendPacket = JsonConvert.SerializeObject(sendPacket_,Formatting.None,setting);
        Debug.Log(">>>> BuildPacket: " + Seq);
        // When encryption is on, the posted body is the Base64 ciphertext of the JSON rather than
        // the JSON itself.
        if (NConstantsCS.Restriction.UsePacketEncrypt == true)
            sendPacket = AES256Cipher.AES_encrypt(sendPacket);
        return sendPacket;
    }

    // 비동기인 패킷은 이 함수를 사용해서 패킷을 전송
    public void CoSender(Action RecvHandler, Action RecvFailHandler = null)
    {
        // Stores the callbacks in the fields that Update reads; the actual post happens later,
        // when the session processes this operation.
        recvHandler = RecvHandler;
        recvFailHandler = RecvFailHandler;
        NSession.CoSend(this);
    }

	// 실제 패킷을 보내는 코루틴 및 이후 패킷을 처리하는 부분
	public IEnumerator CoSend(Action RecvHandler, Action RecvFailHandler)
	{
        // Coroutine path: posts once with no retry and no screen cover, and calls the handlers
        // passed in rather than the stored ones.
        string postContentData = BuildPacket();
        byte[] postContentDataUTF8 = Encoding.UTF8.GetBytes(postContentData);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("Content-Type", "application/x-www-form-urlencoded;charset=utf-8");
        header.Add("Content-Length", postContentDataUTF8.Length.ToString());

        // Always targets the game server, whatever serverType_ holds.
        string remoteHost = NSession.sm_Session.SelectGameServer + packetName_;
        Debug.Log("remoteHost : " + remoteHost);
        WWW sender = new WWW(remoteHost, postContentDataUTF8, header);

        // Yielding the WWW suspends the coroutine until the request completes.
        yield return sender;

        if (sender.error != null)
        {
            Debug.Log("error : " + sender.error);
            if (RecvFailHandler != null)
                RecvFailHandler();
            yield break;
        }

        string recvPacket = sender.text;

        // An empty reply ends the coroutine with neither callback invoked.
        if (string.IsNullOrEmpty(recvPacket) == true)
            yield break;

        try
        {
            if (NConstantsCS.Restriction.UsePacketEncrypt == true)
            {
                // An encrypted reply is a JSON object whose Data field holds the Base64
                // ciphertext, such as {"Data":"..."}.
                var obj = new { Data = string.Empty };
                var encryptedData = JsonConvert.DeserializeAnonymousType(recvPacket, obj);
                recvPacket = AES256Cipher.AES_decrypt(encryptedData.Data);
            }
            Debug.Log("<<<< recv packet: " + Seq + ":=> " + recvPacket);
            RecvPacket = JsonConvert.DeserializeObject<TRecv>(recvPacket);
        }
        catch (Exception e)
        {
            // On a decrypt or parse failure the current RecvPacket gets this code;
            // WebResultCodeHandler then shows its message box, and the failure handler runs.
            RecvPacket.ret_code = WebResultCode.ERROR_NICK_REDIS_REGIST;

            Debug.Log(e.ToString());
        }

        if (CheckWebResultErrorCode())
            RecvHandler();
        else if (RecvFailHandler != null)
            RecvFailHandler();
    }

    private bool CheckWebResultErrorCode()
    {
        // Execute first shows any message for the code; only SUCCESS yields true, and
        // ERROR_INVAILD_COOKIE also opens a notice box that is given the application instance and
        // the name SendRequestSeed.
        WebResultCode resultCode = WebResultCodeHandler.Execute(RecvPacket.ret_code);

        if (WebResultCode.SUCCESS == resultCode)
            return true;
        else if (resultCode == WebResultCode.ERROR_INVAILD_COOKIE)
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Server_SyncErr"), NApplication.sm_Instance, "SendRequestSeed");

        return WebResultCode.SUCCESS == resultCode;
    }
	
	/// <summary>
	/// Called repeatedly. With no WWW it starts a send once the wait allows; otherwise it checks
	/// for a transport error, waits for completion, then parses and dispatches. Returns false to
	/// keep polling and true when the operation can be removed.
	/// </summary>
	public override bool Update ()
	{
        if (null == sender_www)
        {
            // After a failed attempt Dispose stamped the time, so this holds the resend until
            // SEND_WAIT_SEC has passed.
            if (!PossibleSend)
                return false;

            // The cover popup is reopened on every attempt, retries included.
            if (IsScreenCover)
                NPopupMessageBox.OpenPopupMessageBox(NUtil.Localize("SystemMSG_WaitForServer"));

            string postContentData = BuildPacket();
            byte[] postContentDataUTF8 = Encoding.UTF8.GetBytes(postContentData);

            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Content-Type", "application/x-www-form-urlencoded;charset=utf-8");
            header.Add("Content-Length", postContentDataUTF8.Length.ToString());

            string remoteHost = string.Empty;

            // Only the game, guild and trade servers are handled; any other type returns false
            // before a WWW exists, so the next call rebuilds the packet.
            switch(serverType_)
            {
                case NServerType.Server_Game:
                    remoteHost = string.Format("{0}{1}", NSession.sm_Session.SelectGameServer, packetName_);
                    break;
                case NServerType.Server_Guild:
                    remoteHost = string.Format("{0}{1}", NSession.sm_Session.GuildServer, packetName_);
                    break;
                case NServerType.Server_Trade:
                    remoteHost = string.Format("{0}{1}", NSession.sm_Session.TradeServer, packetName_);
                    break;
                default:
                    return false;
            }            

            sender_www = new WWW(remoteHost, postContentDataUTF8, header);
            send_dirty = true;

            if (NSession.sm_Session != null)
                NSession.sm_Session.HeatBeat();

            return false;
        }

		// A transport error disposes the WWW so the next Update resends. With a TRYSEND_MAX of 3,
		// failures at TryCount 0, 1 and 2 are retried, and a failure at 3 reports a lost
		// connection and removes the operation: four attempts in all.
		if (false == string.IsNullOrEmpty(SendWWW.error))
		{
			string log_error_msg = string.Format("{0} error :  {1}", packetName_, SendWWW.error);
			UnityEngine.Debug.LogError(log_error_msg);
			
			Dispose();
						
			if (TryCount >= NConstantsCS.CommunicationContract.TRYSEND_MAX)
			{
				NSession.sm_Session.OnNotify_ConnectLost(packetName_, log_error_msg);
				
				is_force_remove = true;
                if (IsScreenCover)
                    NPopupMessageBox.ClosePopupMessageBox();
				return true;	// 리무브
			}
			
            TryCount++;

			return false;	// 재발송
		}

		// Still in flight: keep polling.
		if (false == SendWWW.isDone)
			return false;
		
		// 받았으면 설마 변경됐겠소!
		recvDone = true;

        // recvDone was set just above once the WWW finished, so IsDone and the enumerator end even
        // if the reply is then rejected.
        string recvPacket = SendWWW.text;

		// An empty reply removes the operation without calling either handler.
		if (string.IsNullOrEmpty(recvPacket) == true)
		{
			// 잘못된거라서 삭제해버림
			string log_error_msg = string.Format("{0}recvPacket is empty", packetName_);
			UnityEngine.Debug.LogError(log_error_msg);
			
			Dispose();

            if (IsScreenCover)
                NPopupMessageBox.ClosePopupMessageBox();
            return true;
		}
		
		// 패킷을 처리한다
		try
		{
            if (NConstantsCS.Restriction.UsePacketEncrypt == true)
            {
                var obj = new { Data = string.Empty };
                var encryptedData = JsonConvert.DeserializeAnonymousType(recvPacket, obj);
                recvPacket = AES256Cipher.AES_decrypt(encryptedData.Data);
            }
            Debug.Log("<<<< recv packet: " + Seq + ":=> " + recvPacket);
            RecvPacket = JsonConvert.DeserializeObject<TRecv>(recvPacket);

		}
		catch (Exception e)
		{
            // Unlike CoSend, a parse failure here removes the operation at once without checking
            // the result code or calling a handler; the debug box appears only when
            // debug_packet_box is set.
            RecvPacket.ret_code = WebResultCode.ERROR_NICK_REDIS_REGIST;

			Debug.Log(e.ToString());

            if (NSession.sm_Session.debug_packet_box == true)
                NOkMessageBox.OpenMessageBox(string.Format("Error - {0}", packetName_), e.ToString());

            Dispose();

            if (IsScreenCover)
                NPopupMessageBox.ClosePopupMessageBox();
            is_force_remove = true;
			return true;	// 리무브
		}

        // On success, achievement changes are applied before recvHandler runs.
        if (CheckWebResultErrorCode())
        {
            if (RecvPacket != null && RecvPacket.achievement != null)
                RecvPacket.UpdateAchievement();
            if (recvHandler != null)
            {
                // An exception thrown by a handler is caught here rather than escaping Update, and
                // the operation is then removed.
                try
                {
                    recvHandler.Invoke();
                }
                catch (Exception e)
                {
                    if (NSession.sm_Session.debug_packet_box == true)
                        NOkMessageBox.OpenMessageBox(string.Format("Error - {0}", packetName_), e.ToString());

                    Dispose();

                    if (IsScreenCover)
                        NPopupMessageBox.ClosePopupMessageBox();

                    return true;
                }
            }
        }
        else if (recvFailHandler != null)
        {
            try
            {
                recvFailHandler.Invoke();
            }
            catch (Exception e)
            {
                if (NSession.sm_Session.debug_packet_box == true)
                    NOkMessageBox.OpenMessageBox(string.Format("Error - {0}", packetName_), e.ToString());

                Dispose();

                if (IsScreenCover)
                    NPopupMessageBox.ClosePopupMessageBox();

                return true;
            }
        }
        else if (NSession.sm_Session.debug_packet_box == true)
            NOkMessageBox.OpenMessageBox(string.Format("Error - {0}", packetName_), "CheckWebResultErrorCode failed");

        // Every dispatched reply ends here: close the cover, release the WWW and report removal.
        if (IsScreenCover)
            NPopupMessageBox.ClosePopupMessageBox();

        Dispose();
		return true;		// 패킷 처리했다
	}
} // end NetProxy

/// <summary>
/// Maps result codes to custom actions; a code with no entry that is not SUCCESS gets a generic
/// localized message with its number, passed to the session's error notification.
/// </summary>
public static class WebResultCodeHandler
{
    /// <summary>
    /// Public and static, so other code can register actions for more codes; a registered action
    /// takes the place of the generic message.
    /// </summary>
    public static Dictionary<WebResultCode, Action> _lookupTable = new Dictionary<WebResultCode, Action>();

    static WebResultCodeHandler()
    {
        _lookupTable[WebResultCode.ERROR_NICK_REDIS_REGIST] = (() => { NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Main_IDChkErr_Name"), NUtil.Localize("ERROR_NICK_REDIS_REGIST")); });
    }
    public static WebResultCode Execute(WebResultCode resultCode)
    {
        // Clears the start dialog's wait flag for every result, SUCCESS included.
        if (NStartAdventureGameDlg.sm_Instance)
            NStartAdventureGameDlg.sm_Instance.WaitForServer = false;
        if (_lookupTable.ContainsKey(resultCode))
            _lookupTable[resultCode]();
        else if (WebResultCode.SUCCESS != resultCode)
        {
            NPopupNoTouchBox.ClosePopupNoTouchBox();
            // For a code whose value is 42, the text is the localized code name, a line break, and
            // "(42)".
            string messageText = string.Format("{0}\r\n({1})", NUtil.Localize(resultCode.ToString()), (int)resultCode);
            if (string.IsNullOrEmpty(messageText))
                NSession.sm_Session.OnNotify_SendPacketError(resultCode, messageText);
            else
                NSession.sm_Session.OnNotify_SendPacketError(resultCode, messageText);
        }
        // The code comes back unchanged; callers compare it with SUCCESS themselves.
        return resultCode;
    }
} // end WebResultCodeHandler
