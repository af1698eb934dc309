/*
 * Runs the title scene. Start loads shaders, marks the shop inventory for a new query, refreshes
 * UDW data when the session key has expired, and picks the terms and notice endpoints for the
 * selected server. It then either shows the user terms dialog, for country code KR when terms are
 * not yet accepted, or starts platform sign-in. Sign-in waits three seconds and then signs in with
 * the remembered platform, or with AOS on Android when auto sign-in is on. After login the screen
 * calls QueryNotice, whose single WWW request Update polls each frame with timeout and retry
 * counting; the parsed result fills NNotifyInven's lists and opens the event or notice page.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class NTitleManager : NManagerBase
{
    public static NTitleManager sm_Instance = null;

    // Notice & Event
    private int m_TryCountNotice = 0;

    private string m_UserTermsDlgPath = "bundle/gui/title/NUserTermsDlg.prefab";
    private string m_EventDlgPath = "bundle/gui/etc/NAdWebPage.prefab";
    private string m_GameNoticePath = "bundle/gui/etc/NGameNoticePage.prefab";

    string TermsUrl = "http://ts-terms.example:10015/Service/Terms.aspx";        // Terms
    string NoticeUrl = "http://ts-notice.example:10015/API/GetNoticeList.aspx";  

    /// <summary>
    /// The request in flight. While it is non-null, QueryNotice refuses to start another one and
    /// Update polls it.
    /// </summary>
    protected WWW m_Notice_WWW = null;
    /// <summary>
    /// The timeSinceLevelLoad value when the current request started; Update measures the request's
    /// age from it against UDW_TimeOUT.
    /// </summary>
    protected float m_ProcTime = 0f;

    public class TERMS_JSON_Data
    {
        public string Terms;
        public string Privacy;
        public string Cancel;       
    }

    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    // Use this for initialization
	protected override void Start ()
    {
        base.Start();
        NShaderConstants.LoadShader();


        //let query for shopinventory data
        if (NShopInven.sm_Instance != null)
        {
            NShopInven.sm_Instance.DirtyFlag = true;
        }

        //login successs call
        if (NSession.sm_Session != null && NSession.sm_Session.IsSessionKeyExpire())
        {
            NUDWSystemManager.sm_Instance.QueryUDW();
            NSession.sm_Session.ResetSessionKeyExpire();
        }

        if (NSession.sm_Session)
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Title;
            // Servers other than LIVE and TEST keep the fields' initial endpoints.
            switch (NSession.sm_Session.UDWSelecteServer)
            {                
                case NSession.UDWServerList.LIVE:
                    TermsUrl = "http://terms.example:10015/Service/Terms.aspx";
                    NoticeUrl = "http://notice.example:10015/API/GetNoticeList.aspx";
                    break;
                case NSession.UDWServerList.TEST:
                    TermsUrl = "http://ts-terms.example:10015/Service/Terms.aspx";
                    NoticeUrl = "http://ts-notice.example:10015/API/GetNoticeList.aspx";
                    break;
            }
        }

        m_TryCountNotice = 0;

        // The terms dialog's OK button stores acceptance and calls StartPlatformSignIn, so for
        // these users sign-in waits until the dialog is accepted. If the popup camera is not
        // found, neither the dialog nor sign-in starts here.
        if (NConfigManager.UserTerms == 0 && NApplication.GetCountryCode() == CountryCode.KR)
        {
            if (string.IsNullOrEmpty(m_UserTermsDlgPath) == false)
            {
                GameObject objUI = GameObject.Find("UI Camera Popup");
                if (objUI != null)
                {
                    sm_BaseInstance.CreateGui(m_UserTermsDlgPath, objUI, GameLoad.CachingType.Mortality_LoadStep);
                }
            }
        }
        else
        {
            StartPlatformSignIn();
        }
    }

	protected override void OnDestroy ()
    {
        base.OnDestroy();

        sm_Instance = null;
	}

    public void StartPlatformSignIn()
    {
        // 약관 확인 이벤트
        if (NConfigManager.UserTerms != 0 && NConfigManager.Event_Mission_Code_1 == false)
        {
            if (NNoticeBoardInven.sm_Instance != null)
            {
                NNoticeBoardInven.sm_Instance.QueryEventAchievement(1);
            }
        }

        // 강제 로그인 처리
        StartCoroutine(NPlatformSignIn());
    }

    /// <summary>
    /// Starts sign-in three seconds after the coroutine begins, and only if the platform login
    /// manager exists by then.
    /// </summary>
    IEnumerator NPlatformSignIn()
    {
        yield return new WaitForSeconds(3);

        if (NPlatformLoginManager.sm_Instance != null)
        {   
            PlatformCode loginCode = (PlatformCode)NConfigManager.LoginPlatformCode;
            PlatformCode linkageCode = (PlatformCode)NConfigManager.LinkedPlatformCode;

            // A logged-in user signs in again with the stored login platform, and stored codes
            // other than AOS, IOS, FaceBook and Guest do nothing. Without a prior login, only
            // Android with auto sign-in starts an AOS sign-in.
            if (NConfigManager.IsUserLogined == true)
            {
                switch (loginCode)
                {
                    case PlatformCode.AOS:
                        NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.AOS, false);
                        break;
                    case PlatformCode.IOS:
                        NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.IOS, false);
                        break;
                    case PlatformCode.FaceBook:
                        NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.FaceBook, false);
                        break;
                    case PlatformCode.Guest:
                        NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.Guest, false);
                        break;
                }
            }
            else
            {
                if (NConfigManager.IsAutoSignIn == true)
                {
                    switch (Application.platform)
                    {
                        case RuntimePlatform.Android:
                            NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.AOS, false);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The login coroutine runs on the session object rather than on this manager, so by Unity's
    /// rules it keeps running if this manager is destroyed by a scene change.
    /// </summary>
    public void UserLogin()
    {
        NSession.sm_Session.Clear();
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_UserLogin(NConfigManager.UserGuid));
    }

    public void OpenNickNameDialog()
    {
        if (NSceneTitleRootGui.sm_Instance != null)
        {
            NSceneTitleRootGui.sm_Instance.OpenNickNameDialog();
        }
    }

    /// <summary>
    /// Only sets the target stage and sub stage, then relies on the inherited LoadToSceneStage to
    /// perform the transition.
    /// </summary>
    public void EnterLobby()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_LobbyLoading;
        NSession.sm_Session.ToSubSceneStage = NSceneStage.SceneStage_Lobby;
        LoadToSceneStage();
    }

    
    public void ChangeEnterRegist()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_RegistLoading;
        NSession.sm_Session.ToSubSceneStage = NSceneStage.SceneStage_Regist;
        LoadToSceneStage();
    }

    /// <summary>
    /// Returns without a request once notices are flagged, while a request is in flight, or when
    /// NConstants is missing.
    /// </summary>
    public void QueryNotice()
    {
        if (NNotifyInven.sm_Instance.NoticeFlag == true)
        {
            return;
        }

        if (m_Notice_WWW != null)
        {
            return;
        }

        if (NConstants.sm_Instance == null)
        {
            return;
        }

        int marketType = (int)NApplication.GetMarketType();
        // The query string carries ssn, the numeric market and language codes, and the country
        // code in lower case; for example, country KR is sent as country=kr.
        string URL = string.Format("{0}?ssn={1}&market={2}&lang={3}&country={4}", NoticeUrl, NConstants.sm_Instance.UDW_ssn, marketType, (int)NApplication.GetLanguageCode(), NApplication.GetCountryCode().ToString().ToLower());
        m_Notice_WWW = new WWW(URL);

        m_ProcTime = Time.timeSinceLevelLoad;

        Debug.Log("Call QueryNotice : " + URL);
    }

    protected override void Update()
    {
        base.Update();
        if (m_Notice_WWW != null)
        {
            float rTime = Time.timeSinceLevelLoad - m_ProcTime;

            // The retry limit is checked before completion. Once the count reaches 3, the pending
            // request is dropped on its first polled frame, the count returns to 0, and a message
            // box is opened with QueryNotice named as its callback so the user can try again.
            if (m_TryCountNotice >= 3)
            {
                Debug.LogError("QueryNotice TimeOut");
                m_TryCountNotice = 0;

                m_Notice_WWW.Dispose();
                m_Notice_WWW = null;
                NOkMessageBoxV4.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_System_Check_Network_Connect"), this, "QueryNotice");

                return;
            }

            if (m_Notice_WWW.isDone == true)
            {
                Debug.Log(m_Notice_WWW.text);

                // An error or an empty body counts as a failure. The request is nulled before
                // QueryNotice runs, otherwise the in-flight guard would block the retry. For
                // example, three failures in a row raise the count to 3, and the fourth request is
                // discarded by the check above.
                if (!string.IsNullOrEmpty(m_Notice_WWW.error) || string.IsNullOrEmpty(m_Notice_WWW.text))
                {
                    Debug.LogError(m_Notice_WWW.error);

                    m_TryCountNotice++;

                    m_Notice_WWW.Dispose();
                    m_Notice_WWW = null;

                    QueryNotice();
                }
                else
                {
                    string valueString = m_Notice_WWW.text;
                    NNotifyInven.NOTICE_JSON_Data JsonData = JsonConvert.DeserializeObject<NNotifyInven.NOTICE_JSON_Data>(valueString);

                    m_Notice_WWW.Dispose();
                    m_Notice_WWW = null;

                    OnNoticeSReady(JsonData);
                    ResetNotice();
                }
            }
            else if (rTime >= NConstants.sm_Instance.UDW_TimeOUT)
            {
                if (!string.IsNullOrEmpty(m_Notice_WWW.error))
                {
                    Debug.LogError(m_Notice_WWW.error);
                }

                m_TryCountNotice++;

                Debug.Log("QueryNotice_TimeOUT");
                m_Notice_WWW.Dispose();
                m_Notice_WWW = null;

                QueryNotice();
            }
            else
            {
                Debug.Log("QueryNotice " + rTime);
            }
        }
    }

    /// <summary>
    /// Rebuilds both URL lists from scratch. Event entries use the hash code of their URL as a
    /// PlayerPrefs key: an unseen key is stored empty and its event is shown, an empty stored value
    /// also shows it, and a stored date hides it only when it equals today's long date string.
    /// Every notice entry is added. Setting NoticeFlag then stops further QueryNotice calls.
    /// </summary>
    public void OnNoticeSReady(NNotifyInven.NOTICE_JSON_Data DATA)
    {
        if (NNotifyInven.sm_Instance == null)
        {
            return;
        }

        NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST.Clear();
        NNotifyInven.sm_Instance.DATA_NOTICE_URL_LIST.Clear();

        if (DATA.Event != null)
        {
            foreach (NNotifyInven.NOTICE_URL_INFO item in DATA.Event.List)
            {
                int hashCode = item.URL.GetHashCode();

                if (PlayerPrefs.HasKey(hashCode.ToString()) == true)
                {
                    string timeStamp = PlayerPrefs.GetString(hashCode.ToString());

                    if (string.IsNullOrEmpty(timeStamp) == true)
                    {
                        NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST.Add(item);
                    }
                    else
                    {
                        string nowDate = System.DateTime.Now.ToLongDateString();

                        if (nowDate.Equals(timeStamp, System.StringComparison.Ordinal) == false)
                        {
                            NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST.Add(item);
                        }

                    }
                }
                else
                {
                    PlayerPrefs.SetString(hashCode.ToString(), string.Empty);
                    NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST.Add(item);
                }
            }
        }

        if (DATA.Notice != null)
        {
            foreach (NNotifyInven.NOTICE_URL_INFO item in DATA.Notice.List)
            {
                NNotifyInven.sm_Instance.DATA_NOTICE_URL_LIST.Add(item);
            }
        }

        if (NNotifyInven.sm_Instance != null)
        {
            NNotifyInven.sm_Instance.NoticeFlag = true;
        }

        // With versionStatus 5 the lists are filled and flagged, but no page is opened.
        if (NUDWSystemManager.m_UDW != null && NUDWSystemManager.m_UDW.data != null && NUDWSystemManager.m_UDW.data.versionStatus == 5)
        {
            Debug.Log("UDW versionStatus Review Server");

            return;
        }

        // Event pages take priority; the notice page opens only when no event entry is listed.
        if (NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST.Count > 0)
        {
            StartCoroutine(OpenEventPage());
        }
        else if (NNotifyInven.sm_Instance.DATA_NOTICE_URL_LIST.Count > 0)
        {
            StartCoroutine(OpenGameNoticePage());
        }
    }

    /// <summary>
    /// Waits for the end of the frame, checks the list again, pushes the dialog and calls PageInit
    /// on its NAdWebPage when one is present.
    /// </summary>
    public IEnumerator OpenEventPage()
    {
        yield return new WaitForEndOfFrame();

        if (NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST.Count > 0 && string.IsNullOrEmpty(m_EventDlgPath) == false)
        {
            GameObject ob = PushDialog(m_EventDlgPath,GameLoad.CachingType.Mortality_LoadStep);

            if (ob != null)
            {
                NAdWebPage adwebpage = ob.GetComponent<NAdWebPage>();
                if (adwebpage != null)
                {
                    adwebpage.PageInit();
                }
            }
        }        
    }

    /// <summary>
    /// Same flow as OpenEventPage, but for the notice list and the NGameNoticeWebPage component.
    /// </summary>
    public IEnumerator OpenGameNoticePage()
    {
        yield return new WaitForEndOfFrame();

        if (NNotifyInven.sm_Instance.DATA_NOTICE_URL_LIST.Count > 0 && string.IsNullOrEmpty(m_GameNoticePath) == false)
        {
            GameObject ob = PushDialog(m_GameNoticePath,GameLoad.CachingType.Mortality_LoadStep);

            if (ob != null)
            {
                NGameNoticeWebPage gamenoticepage = ob.GetComponent<NGameNoticeWebPage>();
                if (gamenoticepage != null)
                {
                    gamenoticepage.PageInit();
                }
            }
        }
    }

    /// <summary>
    /// Drops the reference without calling Dispose, which Update has already done on the success
    /// path.
    /// </summary>
    public void ResetNotice()
    {
        Debug.Log("Notice_ResetNotice");
        m_Notice_WWW = null;
        m_TryCountNotice = 0;
    }

    /// <summary>
    /// The query still returns at once when NoticeFlag is already set.
    /// </summary>
    public void ReStartNotice()
    {
        Debug.Log("Notice_ReStartNotice");
        ResetNotice();
        QueryNotice();
    }
}
