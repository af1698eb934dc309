/*
 * Shows short-lived notice panels and talks to a notice web service. NNotice and NRewardNotice
 * each load their prefab through the base manager's PushDialog, stack instances upward by a static
 * height times a static counter, grow the background sprite for extra text lines, and close
 * themselves after a delay. NNoticeBoardInven sends HTTP requests with WWW: a base-info reply
 * collects promotions and triggers the cross-promotion attend request, whose reply fills the
 * attend list and opens a promotion page, while the mission request stands apart. Each reply is
 * polled by a coroutine with a timeout, and failures re-send the request until three are counted,
 * after which a network message box appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Security.Cryptography;

public class NNotice : NGuiBase
{
	//존재하는 Notice 들 카운터
	static public int NoticeCount = 0;
	//Notice 배치용 높이
	static public int NoticeHeight=0;
    /// <summary>
    /// Set in Start to the latest started notice and set to null in any instance's OnDestroy.
    /// </summary>
    static public NNotice sm_Instance = null;

	public UISprite spNotice = null;
	/// <summary>
	/// Stack slot taken from NoticeCount when the notice is opened; stays -1 if OpenNotice never
	/// sets it.
	/// </summary>
	public int m_index= -1;
	public int m_Height = 0;
	/// <summary>
	/// Seconds of unscaled time after which Update closes the notice.
	/// </summary>
	public float m_WaitTime = 1;
	public UILabel m_Text = null;

	/// <summary>
	/// Set in Start so the countdown begins only once the panel is set up; Update clears it before
	/// closing so the close runs once.
	/// </summary>
	bool m_bWaitTimeScale = false;
	float m_WaitTimeScale = 0;

	/// <summary>
	/// Opens the notice.
	/// Notice 객체 하나 띄우고 설정해줌
	/// </summary>
	/// <returns>The notice.</returns>
	/// <param name="txNotice">Tx notice.</param>
	public static NNotice OpenNotice( string txNotice )
	{
		NNotice notice=null;

		// When PushDialog yields no object, or the object lacks an NNotice, the method returns
		// null and leaves the counters unchanged.
		GameObject goNotice = NManagerBase.sm_BaseInstance.PushDialog(
			"bundle/gui/notice/NPanelNoticePreFab.prefab",
			GameLoad.CachingType.Mortality_LoadStep );

		if ( null != goNotice )
			notice = goNotice.GetComponent<NNotice>();

		if( null != notice )
		{
			// The slot is taken before the increment, so the first notice gets 0, the second 1,
			// and so on.
			notice.m_index = NoticeCount;

			notice.NOTICE = txNotice;
			//Notice Height 델타 구하기
			//Notice Height 예전 버전을 위한 따로 계산
			if( 0 >= NoticeHeight )
			{
				// Height is measured once from the first notice's child sprite and cached for all
				// later ones; a value of 0 or less triggers a new measurement.
				UISprite sp = notice.GetComponentInChildren<UISprite>();
				NoticeHeight = sp.height;
			}
			// Stacks upward: with NoticeHeight 60 the third notice (count 2) sits at y = 120.
			notice.transform.localPosition = new Vector3( 0, NoticeHeight * NoticeCount, 0 );
			//Notice 카운터를 증가시킴
			NoticeCount ++;
		}

		return notice;
	}

	/// <summary>
	/// Opens the notice.
	/// Notice 를 waitTime 이후에 Open 시킴
	/// </summary>
	/// <param name="txNotice">Tx notice.</param>
	/// <param name="waitTime">Wait time.</param>
	public static void OpenNotice( string txNotice, float waitTime )
	{
		// A waitTime of 0 or less opens nothing; otherwise the delay runs as a coroutine on the
		// session object.
		if( 0 < waitTime )
		{
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.OpenNoticeCo(txNotice, waitTime));
		}
	}

	/// <summary>
	/// 프로퍼티로 Label 을 다루게 동작함
	/// </summary>
	/// <value>The NOT.</value>
	public string NOTICE
	{
		// Reads and writes go through the label; with no label assigned the getter gives null and
		// the setter does nothing.
		get {
			if(null != this.m_Text)
				return this.m_Text.text;
			return null;
		}

		set {
			if(null!= this.m_Text)
				this.m_Text.text = value;
		}
	}

	protected override void Start ()
	{
		base.Start ();
        sm_Instance = this;

		if( null != spNotice)
		{
			// Counts newline characters: "a\nb\nc" splits into 3 parts, giving 2 extra lines.
			int lineCount = this.NOTICE.Split('\n').Length-1;

			if( 0 < lineCount )
			{
				//기존 높이를 확인 후; 높게 조정함
				Vector2 size = spNotice.localSize;
				// Each extra line adds 32 units of height: a 200-high sprite with 2 extra lines
				// becomes 264.
				spNotice.SetDimensions((int)size.x, (int)size.y+32*lineCount);
			}
		}

		m_bWaitTimeScale = true;
	}

    public override void OnClick_Close()
    {
        base.OnClick_Close();
    }

	protected override void OnDestroy()
	{

		base.OnDestroy();
        sm_Instance = null;
		// Only destroying the slot-0 notice resets the counter, so the next notice opens at the
		// bottom again; closing any other leaves the count as it is.
		if( 0 == m_index )
			NoticeCount = 0;
	}

	private void Update()
	{
		if( m_bWaitTimeScale)
		{
			// Unscaled delta keeps the countdown running when Time.timeScale is 0 or changed.
			m_WaitTimeScale+=Time.unscaledDeltaTime;

			// Strictly greater: with m_WaitTime 1, the close happens on the first frame after more
			// than one second has built up.
			if( m_WaitTimeScale > m_WaitTime)
			{
				m_bWaitTimeScale = false;
				this.OnClick_Close();
			}
		}
	}

}

/// <summary>
/// Follows the same stacking and resizing rules as NNotice, with its own static counter and height,
/// its own prefab and a fixed close delay.
/// </summary>
public class NRewardNotice : NGuiBase
{
    //존재하는 Notice 들 카운터
    static public int NoticeCount = 0;
    //Notice 배치용 높이
    static public int NoticeHeight = 0;
    static public NRewardNotice sm_Instance = null;

    public UISprite spNotice = null;
    public int m_index = -1;
    public int m_Height = 0;
    public UILabel m_Text = null;

    /// <summary>
    /// Opens the notice.
    /// Notice 객체 하나 띄우고 설정해줌
    /// </summary>
    /// <returns>The notice.</returns>
    /// <param name="txNotice">Tx notice.</param>
    public static NRewardNotice OpenNotice(string txNotice)
    {
        NRewardNotice notice = null;

        GameObject goNotice = NManagerBase.sm_BaseInstance.PushDialog(
            "bundle/gui/notice/NPanelRewardNoticePreFab.prefab",
            GameLoad.CachingType.Mortality_LoadStep);

        if (null != goNotice)
            notice = goNotice.GetComponent<NRewardNotice>();

        if (null != notice)
        {
            notice.m_index = NoticeCount;

            notice.NOTICE = txNotice;
            //Notice Height 델타 구하기
            //Notice Height 예전 버전을 위한 따로 계산
            if (0 >= NoticeHeight)
            {
                UISprite sp = notice.GetComponentInChildren<UISprite>();
                NoticeHeight = sp.height;
            }
            notice.transform.localPosition = new Vector3(0, NoticeHeight * NoticeCount, 0);
            //Notice 카운터를 증가시킴
            NoticeCount++;
        }

        return notice;
    }

    /// <summary>
    /// Opens the notice.
    /// Notice 를 waitTime 이후에 Open 시킴
    /// </summary>
    /// <param name="txNotice">Tx notice.</param>
    /// <param name="waitTime">Wait time.</param>
    public static void OpenRewardNotice(string txNotice, float waitTime)
    {
        if (0 < waitTime)
        {
            // The delay runs in the session's reward coroutine; a waitTime of 0 or less does
            // nothing.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.OpenRewardNoticeCo(txNotice, waitTime));
        }
    }

    /// <summary>
    /// 프로퍼티로 Label 을 다루게 동작함
    /// </summary>
    /// <value>The NOT.</value>
    public string NOTICE
    {
        get
        {
            if (null != this.m_Text)
                return this.m_Text.text;
            return null;
        }

        set
        {
            if (null != this.m_Text)
                this.m_Text.text = value;
        }
    }

    protected override void Start()
    {
        base.Start();
        sm_Instance = this;

        if (null != spNotice)
        {
            int lineCount = this.NOTICE.Split('\n').Length - 1;

            if (0 < lineCount)
            {
                //기존 높이를 확인 후; 높게 조정함
                Vector2 size = spNotice.localSize;
                spNotice.SetDimensions((int)size.x, (int)size.y + 32 * lineCount);
            }
        }

        // The close timer starts only after the sprite has been resized.
        StartCoroutine(ShowText());
    }

    public override void OnClick_Close()
    {
        base.OnClick_Close();
    }

    protected override void OnDestroy()
    {

        base.OnDestroy();
        sm_Instance = null;
        if (0 == m_index)
            NoticeCount = 0;
    }

    IEnumerator ShowText()
    {
        // WaitForSeconds uses scaled time, unlike NNotice's countdown, so with Time.timeScale at 0
        // the notice stays open.
        yield return new WaitForSeconds(2.0f);

        this.OnClick_Close();
    }
}

//Web 요청
public class NNoticeBoardInven : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static NNoticeBoardInven sm_Instance = null;

    /// <summary>
    /// Static, so the value is kept across instances; it changes only when a base-info reply
    /// carries a positive latest_stamp.
    /// </summary>
    private static int m_Latest_stamp = 0;
    public static int GetLatestStamp() { return m_Latest_stamp; }

    /// <summary>
    /// Every front_data entry from a successful base-info reply is appended here; its campaign ids
    /// make up the attend request and its entries are matched against the attend reply.
    /// </summary>
    List<PROMOTION_DATA_JSON_DATA> m_Promotionlist = new List<PROMOTION_DATA_JSON_DATA>();
    //입장에 성공했던 캠페인들만
    List<PROMOTION_DATA_JSON_DATA> m_PromotionAttendlist = new List<PROMOTION_DATA_JSON_DATA>();

    /// <summary>
    /// Header dictionary reused for every cross-promotion request.
    /// </summary>
    Dictionary<string, string> Headers = new Dictionary<string, string>();

    public List<PROMOTION_DATA_JSON_DATA> GetPromotionAttendlist()
    {
        return m_PromotionAttendlist;
    }

    #region UNITY_FUNCTION
    void Awake()
    {
        sm_Instance = this;
    }

    void Start ()
    {
	
	}
	

	void Update ()
    {
	
	}

    void OnDestroy()
    {
        sm_Instance = null;
    }
    #endregion

    #region BaseInfo

    /// <summary>
    /// Counts failed base-info attempts; read and reset by WaitForBaseInfo.
    /// </summary>
    int m_TryCountBaseInfo = 0;

    public void QueryBaseInfo()
    {
        Debug.Log("QueryBaseInfo");
        // The endpoint follows the session's selected server; uri stays empty when there is no
        // session or another server is selected.
        string uri = string.Empty;
        if (NSession.sm_Session)
        {
            switch (NSession.sm_Session.UDWSelecteServer)
            {
                case NSession.UDWServerList.LIVE:
                    uri = "http://notice-ext.example:10025/api/baseinfo";
                    break;
                case NSession.UDWServerList.TEST:
                    uri = "http://ts-notice-ext.example:10025/api/baseinfo";
                    break;
            }
        }

        // ssn=1;&market=x;&zone=y;&lang=z;
        int nMarket = (int)NApplication.GetMarketType();
        // Market goes out as its integer value; language and country go out as lowercased enum
        // names.
        string urlString = string.Format("{0}?ssn={1}&market={2}&zone={3}&lang={4}&country={5}",
            uri,
            NConstants.sm_Instance.UDW_ssn,
            nMarket,
            NApplication.GetZone(),
            NApplication.GetLanguageCode().ToString().ToLower(),
            NApplication.GetCountryCode().ToString().ToLower()
            );

        Debug.Log(urlString);
        WWW www = new WWW(urlString);

        // The reply is polled once per frame by a coroutine, with OnBaseInfoReady as its handler.
        StartCoroutine(WaitForBaseInfo(www, OnBaseInfoReady));
    }

    IEnumerator WaitForBaseInfo(WWW www, System.Action<LOBBYINFO_JSON_DATA> OnBaseInfoReady)
    {
        float _CurDelta = 0;

        while(true)
        {
            // Checked on every pass, but only a retry raises the count, so in effect the fourth
            // coroutine stops at once: it shows the message box, resets the counter and drops its
            // request.
            if (m_TryCountBaseInfo >= 3)
            {
                NOkMessageBoxV4.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_System_Check_Network_Connect"));
                m_TryCountBaseInfo = 0;
                _CurDelta = 0;
                yield break;
            }
            else if (!string.IsNullOrEmpty(www.error) || _CurDelta >= NConstants.sm_Instance.UDW_TimeOUT)
            {
                Debug.LogError(www.error);
                m_TryCountBaseInfo++;
                QueryBaseInfo();
                yield break;
            }
            else if (www.isDone)
            {
                string jsonString = www.text;
                LOBBYINFO_JSON_DATA json = Newtonsoft.Json.JsonConvert.DeserializeObject<LOBBYINFO_JSON_DATA>(jsonString);
                OnBaseInfoReady(json);
                yield break;
            }

            _CurDelta += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    public void OnBaseInfoReady(LOBBYINFO_JSON_DATA LobbyInfo)
    {
        // Only a code of 0 with a data block is applied, but the lobby's new marks are refreshed
        // whatever the reply was.
        if (LobbyInfo.code == 0 && LobbyInfo.data != null)
        {
            if (LobbyInfo.data.latest_stamp > 0)
            {
                // Stored in the static field that GetLatestStamp returns.
                m_Latest_stamp = System.Convert.ToInt32(LobbyInfo.data.latest_stamp);
            }

            // The lobby flag switches the lobby root to its notice view, and only when that root
            // exists.
            if (LobbyInfo.data.lobby && NSceneLobbyRootGui.sm_Instance != null)
            {
                NSceneLobbyRootGui.sm_Instance.ChangeToLobbyNotice();
            }

            //이벤트 관련
            if (LobbyInfo.data.front_data != null && LobbyInfo.data.front_data.Length > 0)
            {
                // Entries are appended, and the attend request that follows uses every entry
                // gathered in m_Promotionlist so far.
                foreach (PROMOTION_DATA_JSON_DATA datum in LobbyInfo.data.front_data)
                {
                    m_Promotionlist.Add(datum);
                }

                //입장 
                QueryCrossPromotionAttend();
            }
            else
            {
                Debug.Log("LobbyInfo.data.front_data is null");
            }
        }

        if (NSceneLobbyRootGui.sm_Instance != null)
        {
            NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
        }
    }
    #endregion

    #region EventAchievement
    /// <summary>
    /// Kept so a retry can re-send the same mission id.
    /// </summary>
    int m_EventAchievementID = 0;
    int m_TryCountEventAchievement = 0; 
    public void QueryEventAchievement(int eventID)
    {
        m_EventAchievementID = eventID;

        Debug.LogFormat("QueryEventAchievement : {0}", m_EventAchievementID);
        string uri = string.Empty;
        if (NSession.sm_Session)
        {
            switch (NSession.sm_Session.UDWSelecteServer)
            {
                case NSession.UDWServerList.LIVE:
                    uri = "http://fcp.example/api/mission";
                    break;
                case NSession.UDWServerList.TEST:
                    uri = "http://ts-fcp.example:10085/api/mission";
                    break;
            }
        }

        string sessionKey = string.Empty;
        if (NSession.sm_Session != null && !string.IsNullOrEmpty(NSession.sm_Session.SessoinKey))
        {
            // Only the part before the first ':' of the session key is sent; a key with no ':' is
            // sent whole.
            sessionKey = NSession.sm_Session.SessoinKey.Split(':')[0];
        }

        string adid = string.Empty;
        adid = NPermissionInterface.Instance.getAdvertisingId();

        // The hashed input is ssn, the trimmed session key and the advertising id joined with no
        // separator.
        string nonce = string.Format("{0}{1}{2}", NConstants.sm_Instance.UDW_ssn.ToString(), sessionKey, adid);
        //암호화
        string rawString = nonce;
        using (MD5 md5Hash = MD5.Create())
        {
            string hash = NUtil.GetMd5Hash(md5Hash, rawString);

            // The hash is checked against the same input at once, and the request is sent only
            // when that check passes.
            if (NUtil.VerifyMd5Hash(md5Hash, rawString, hash))
            {
                int nMarket = (int)NApplication.GetMarketType();
                // The hash travels as ftt_fp next to the plain session key and device id it was
                // built from.
                string urlString = string.Format("{0}?ssn={1}&market={2}&zone={3}&lang={4}&country={5}&missionId={6}&ftt_gusn={7}&ftt_deviceId={8}&ftt_fp={9}",
                    uri,
                    NConstants.sm_Instance.UDW_ssn,
                    nMarket,
                    NApplication.GetZone(),
                    NApplication.GetLanguageCode().ToString().ToLower(),
                    NApplication.GetCountryCode().ToString().ToLower(),
                    m_EventAchievementID, sessionKey, adid, hash
                    );

                //nonce = 서버인증키 + ftt_gusn + ftt_deviceId
                Debug.Log(uri);
                WWW www = new WWW(urlString);

                StartCoroutine(WaitForEventAchievement(www, OnEventAchievementReady));
            }
        }
    }

    IEnumerator WaitForEventAchievement(WWW www, System.Action<MISSION_JSON_DATA> OnEventAchievementReady)
    {
        float _CurDelta = 0;

        // Unlike the base-info wait, the retry limit is checked once before polling: the fourth
        // call shows the message box and resets the counter without waiting on its request.
        if (m_TryCountEventAchievement >= 3)
        {
            NOkMessageBoxV4.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_System_Check_Network_Connect"));
            m_TryCountEventAchievement = 0;
            _CurDelta = 0;
            yield break;
        }

        // Polls once per frame until the request is done or the timeout is reached.
        while (!www.isDone && _CurDelta < NConstants.sm_Instance.UDW_TimeOUT)
        {
            _CurDelta += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        // An error or timeout raises the count and re-sends with the stored mission id.
        if (!string.IsNullOrEmpty(www.error) || _CurDelta >= NConstants.sm_Instance.UDW_TimeOUT)
        {
            Debug.LogError(www.error);
            m_TryCountEventAchievement++;
            QueryEventAchievement(m_EventAchievementID);
            yield break;
        }
        else if (www.isDone)
        {
            string jsonString = www.text;
            MISSION_JSON_DATA json = Newtonsoft.Json.JsonConvert.DeserializeObject<MISSION_JSON_DATA>(jsonString);
            OnEventAchievementReady(json);
            yield break;
        }
    }

    public void OnEventAchievementReady(MISSION_JSON_DATA LobbyInfo)
    {
        // Only code 0 sets the config flag; other codes are only dropped.
        if (LobbyInfo.code == 0)
        {
            NConfigManager.Event_Mission_Code_1 = true;
            Debug.LogFormat("EventAchievement : {0}", LobbyInfo.message);
        }
    }
    #endregion

    #region CrossPromotion

    /// <summary>
    /// Json.NET fills these public fields from JSON keys of the same names.
    /// </summary>
    public class PROMOTION_DATA_JSON_DATA
    {
        public int campid;
        public string content;
        public int frontViewOrder;
        public string frontImageUrl;
    }

    public class LOBBYINFO_DATA_JSON_DATA
    {
        public int latest_stamp; //재빌드 1
        public bool lobby; //로비 쿠폰 배너 1  **추가됨: 0=off, 1=on
        public PROMOTION_DATA_JSON_DATA[] front_data;
    };

    public class LOBBYINFO_JSON_DATA
    {
        public int code;
        public string message;
        public string debug;
        public LOBBYINFO_DATA_JSON_DATA data;
    };

    public class MISSION_JSON_DATA
    {
        public int code;
        public string message;
        public string debug;
    };

    public class CROSSPROMOTION_JSON_DATA
    {
        public int code;
        public string message;
        public string debug;
        /// <summary>
        /// Campaign ids from the server, matched against m_Promotionlist by campid.
        /// </summary>
        public int [] data;
    };

    /// <summary>
    /// 교차 프로모션
    /// </summary>
    int m_TryCountCrossPromotion = 0; 
    public void QueryCrossPromotionAttend()
    {
        /*
            campidlist = 캠페인 ID 리스트 : basicinfo에서 받은 front_data[].campid 전송 > json array [123,456,789] 형태임
            ssn = 1
            ftt_gusn = 세션키
            ftt_deviceId = 광고식별자
            */

        Debug.LogFormat("QueryCrossPromotionAttend");
        string uri = string.Empty;
        if (NSession.sm_Session)
        {
            switch (NSession.sm_Session.UDWSelecteServer)
            {
                case NSession.UDWServerList.LIVE:
                    uri = "http://fcp.example/api/exposure/";
                    break;
                case NSession.UDWServerList.TEST:
                    uri = "http://ts-fcp.example:10085/api/exposure/";
                    break;
            }
        }

        string sessionKey = string.Empty;
        if (NSession.sm_Session != null && !string.IsNullOrEmpty(NSession.sm_Session.SessoinKey))
        {
            sessionKey = NSession.sm_Session.SessoinKey.Split(':')[0];
        }

        string adid = string.Empty;
        adid = NPermissionInterface.Instance.getAdvertisingId();

        string campidlist = string.Empty;

        // Builds a comma list of campaign ids: ids 123 and 456 give "123,456", then "[123,456]"
        // below.
        for (int i = 0; i < m_Promotionlist.Count; i++)
        {
            PROMOTION_DATA_JSON_DATA data = m_Promotionlist[i];
            if (data != null)
            {
                if (i == 0)
                {
                    campidlist += data.campid.ToString();
                }
                else
                {
                    campidlist += "," + data.campid.ToString();
                }
            }
        }

        string strcampidlist = string.Format("[{0}]", campidlist);

        // Cleared first because Dictionary.Add throws on a key that is already there, which a
        // repeat call or a retry would otherwise cause.
        Headers.Clear();
        Headers.Add("Content-Type", "application/json;charset=UTF-8");

        WWWForm strMsg = new WWWForm();
        strMsg.AddField("campIdList", strcampidlist);
        strMsg.AddField("ssn", NConstants.sm_Instance.UDW_ssn.ToString());
        strMsg.AddField("ftt_gusn", sessionKey);
        strMsg.AddField("ftt_deviceId", adid);

        // Passing body bytes makes WWW send a POST.
        WWW www = new WWW(uri, strMsg.data, Headers);
        Debug.Log(www.text);

        StartCoroutine(WaitForCrossPromotion(www, OnCrossPromotionReady));
    }

    IEnumerator WaitForCrossPromotion(WWW www, System.Action<CROSSPROMOTION_JSON_DATA> OnCrossPromotionReady)
    {
        float _CurDelta = 0;

        // Same retry limit as the mission wait: checked once, before polling.
        if (m_TryCountCrossPromotion >= 3)
        {
            NOkMessageBoxV4.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_System_Check_Network_Connect"));
            m_TryCountCrossPromotion = 0;
            _CurDelta = 0;
            yield break;
        }

        while (!www.isDone && _CurDelta < NConstants.sm_Instance.UDW_TimeOUT)
        {
            _CurDelta += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        // A failure re-sends the whole request, rebuilding the campaign list from m_Promotionlist.
        if (!string.IsNullOrEmpty(www.error) || _CurDelta >= NConstants.sm_Instance.UDW_TimeOUT)
        {
            Debug.LogError(www.error);
            m_TryCountCrossPromotion++;
            QueryCrossPromotionAttend();
            yield break;
        }
        else if (www.isDone)
        {
            string jsonString = www.text;
            CROSSPROMOTION_JSON_DATA json = Newtonsoft.Json.JsonConvert.DeserializeObject<CROSSPROMOTION_JSON_DATA>(jsonString);
            OnCrossPromotionReady(json);
            yield break;
        }
    }

    public void OnCrossPromotionReady(CROSSPROMOTION_JSON_DATA crossPromotionInfo)
    {
        // Success sets the same config flag as the mission reply.
        if (crossPromotionInfo.code == 0)
        {
            NConfigManager.Event_Mission_Code_1 = true;
            Debug.LogFormat("CrossPromotion : {0}", crossPromotionInfo.message);

            // Each returned id is looked up by campid; ids with no matching entry are skipped.
            foreach (int campainId in crossPromotionInfo.data)
            {
                PROMOTION_DATA_JSON_DATA datum = m_Promotionlist.Find((camp) => camp.campid == campainId);
                if (datum != null)
                {
                    m_PromotionAttendlist.Add(datum);
                }
            }

            // The promotion page is pushed after the attend list is updated, and only when the
            // lobby manager exists.
            if (NLobbyManager.sm_Instance != null)
                NLobbyManager.sm_Instance.PushDialog("bundle/gui/etc/NEventPromotionWebPage.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }
    }
    #endregion
}
