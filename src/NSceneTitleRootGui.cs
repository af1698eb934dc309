/*
 * Drives the title screen's login widgets. Start hides the server list on the LIVE server, shows
 * the app version, and hides the platform groups and the guest button. Unless auto sign-in is
 * configured, it then lets UpdateAuthLoginBtn choose between the AOS login group and the touch
 * prompt. Button handlers either call the platform login manager's SignIn or, on desktop editors
 * and players, go straight to the title manager's user login, or to the nickname dialog when no
 * user GUID is stored. UpdateAuthFinishedBtn receives the sign-in result: success reveals the
 * touch prompt and asks the title manager to query notices, while failure shows the AOS group
 * again. The static sm_Instance is set in Awake and cleared in OnDestroy so other managers can
 * reach the live screen.
 */
using UnityEngine;

public class NSceneTitleRootGui : NGuiBase
{
    /// <summary>
    /// Null whenever no title screen is alive; NTitleManager.OpenNickNameDialog reaches this screen
    /// only through it.
    /// </summary>
    public static NSceneTitleRootGui sm_Instance = null;

    public UIToggle m_ToggleOffline;

    public GameObject m_DlgNickNameLoginPrefab;
    public GameObject m_BtnOpenOption;
    public GameObject m_BtnGuest;
    public GameObject m_objSeverList;

    public UILabel m_TouchLabel;

    public GameObject m_wgIOSGroup;
    public GameObject m_wgAOSGroup;    

    public UILabel m_lbVersion;

    //----------------------------------------------
    private string mStatusText = "Ready.";

    void Awake()
    {
        sm_Instance = this;
    }

	// Use this for initialization
	protected override void Start () 
    {
        // The server selector is hidden only when a session exists and its selected server is
        // LIVE; without a session it keeps its authored state.
        if (m_objSeverList && NSession.sm_Session && NSession.sm_Session.UDWSelecteServer == NSession.UDWServerList.LIVE)
            m_objSeverList.SetActive(false);

        if (m_lbVersion)
            m_lbVersion.text = string.Format("ver : {0}",Application.version);

        if (m_wgAOSGroup != null)
        {
            m_wgAOSGroup.gameObject.SetActive(false);
        }

        if (m_wgIOSGroup != null)
        {
            m_wgIOSGroup.gameObject.SetActive(false);
        }

        if (m_BtnGuest != null)
        {
            m_BtnGuest.SetActive(false);
        }

        // With auto sign-in on, the login widgets stay hidden here, and NTitleManager's delayed
        // sign-in coroutine drives login instead; the outcome later reaches UpdateAuthFinishedBtn.
        if (NConfigManager.IsAutoSignIn == false)
        {
            UpdateAuthLoginBtn();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    void ShowOptionBtn(bool show)
    {
        if (m_BtnOpenOption != null)
        {
            m_BtnOpenOption.SetActive(show);
        }
    }

    /// <summary>
    /// Hides every login widget first, then on devices shows one of two: the touch label for a user
    /// already logged in, otherwise the AOS login group. In the Windows editor both stay hidden.
    /// The touch label can only come back when the AOS group is assigned, because that check is
    /// nested inside the group's null test.
    /// </summary>
    public void UpdateAuthLoginBtn()
    {
        if (m_TouchLabel != null)
        {
            m_TouchLabel.gameObject.SetActive(false);
        }

        if (m_BtnGuest != null)
        {
            m_BtnGuest.SetActive(false);
        }

        if (m_wgAOSGroup != null)
        {
            m_wgAOSGroup.SetActive(false);

            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                if (NConfigManager.IsUserLogined == true)
                {
                    if (m_TouchLabel != null)
                    {
                        m_TouchLabel.gameObject.SetActive(true); 
                    }
                }
                else
                {
                    m_wgAOSGroup.SetActive(true);
                }
            }
        }

        if (m_wgIOSGroup != null)
        {
            m_wgIOSGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Forwards to NTitleManager.UserLogin, which clears the session and starts the login coroutine
    /// with the stored user GUID; nothing happens when no title manager exists.
    /// </summary>
    public void OnClick_ChangeToLobby()
    {
        if (NTitleManager.sm_Instance)
        {
            NTitleManager.sm_Instance.UserLogin();
        }
    }

    // auth
    public void OnClick_LoginNickname(int value)
    {
        // Read before the guards so the editor branch below can choose between logging in and
        // opening the nickname dialog.
        string userGuid = NConfigManager.UserGuid;

        if (NSession.sm_Session == null)
        {
            Debug.Log("NSession.sm_Session == null");
            return;
        }

        // Ignores the click while the notifier has not yet flagged its notices and the current
        // platform type is already authenticated.
        if (NNotifyInven.sm_Instance != null
            && !NNotifyInven.sm_Instance.NoticeFlag
            && NPlatformLoginManager.authenticated(NPlatformLoginManager.PlatformType))
        {
            return;
        }

        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            // On devices only value 0 is handled, and it selects AOS; other values do nothing. An
            // authenticated player is signed in directly, while an unauthenticated one first gets
            // a waiting popup and then the same SignIn call.
            if (value == 0)
            {
                NPlatformLoginManager.PlatformType = PlatformCode.AOS;
                if (NPlatformLoginManager.authenticated() == true)
                {
                    if (NPlatformLoginManager.sm_Instance != null && NPlatformLoginManager.sm_Instance != null)
                    {
                        NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.AOS, false);
                    }
                }
                else
                {
                    // AOS
                    mStatusText = NUtil.Localize("Authenticating...");
                    NPopupMessageBox.OpenPopupMessageBox(NUtil.Localize("SystemMSG_WaitForServer"), false, false);

                    if (NPlatformLoginManager.sm_Instance != null)
                    {
                        NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.AOS, false);
                    }
                }
            }
        }
        else
        {
            // In the Windows editor the Dev platform is used: a stored GUID leads to login, and an
            // empty or null GUID opens the nickname dialog so an account can be registered.
            NPlatformLoginManager.PlatformType = PlatformCode.Dev;
            if (string.IsNullOrEmpty(userGuid) == false)
            {
                OnClick_ChangeToLobby();
            }
            else
            {
                OpenNickNameDialog();
            }
        }
    }

    /// <summary>
    /// Maps the button value to a platform: 1 IOS, 2 AOS, 3 FaceBook, 4 Guest; any other value, 0
    /// included, is ignored.
    /// </summary>
    public void OnClick_Auth(int value)
    {
        if (NPlatformLoginManager.sm_Instance == null)
        {
            Debug.Log("NPlatformLoginManager is null");
            return;
        }

        switch (value)
        {
            case 1:
                NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.IOS, false);
                break;
            case 2:
                NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.AOS, false);
                break;
            case 3:
                NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.FaceBook, false);
                break;
            case 4:
                NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.Guest, false);
                break;
        }      
    }

    //  Open NickName Dialog
    public void OpenNickNameDialog()
    {
        NManagerBase.sm_BaseInstance.PushDialog(gameObject, m_DlgNickNameLoginPrefab);
    }

    public void TouchScreen()
    {
        // Desktop editors and players on Windows and macOS follow the same Dev path as
        // OnClick_LoginNickname and return without touching the platform login manager.
        if (Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.OSXPlayer)
        {
            NPlatformLoginManager.PlatformType = PlatformCode.Dev;
            if (string.IsNullOrEmpty(NConfigManager.UserGuid) == false)
            {
                OnClick_ChangeToLobby();
            }
            else
            {
                OpenNickNameDialog();
            }
            return;
        }

        if (NPlatformLoginManager.sm_Instance != null)
        {
            Debug.LogFormat("PlatformType - {0}", NPlatformLoginManager.PlatformType.ToString());
            // When a known platform type is already set, the touch proceeds to user login only if
            // that platform is authenticated; otherwise nothing happens. Any other type starts a
            // fresh sign-in chosen by the device: IOS on iPhone, AOS on Android, and none
            // elsewhere.
            switch (NPlatformLoginManager.PlatformType)
            {
                case PlatformCode.FaceBook:
                case PlatformCode.Guest:
                case PlatformCode.IOS:
                case PlatformCode.AOS:
                    {
                        if (NPlatformLoginManager.authenticated(NPlatformLoginManager.PlatformType) == true)
                        {
                            NPlatformLoginManager.sm_Instance.UserLogin();
                        }
                    }
                    break;
                
                default:
                    {
                        switch (Application.platform)
                        {
                            case RuntimePlatform.IPhonePlayer:
                                NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.IOS, false);
                                break;
                            case RuntimePlatform.Android:
                                NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.AOS, false);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Receives the outcome of a sign-in. Success hides the guest and AOS widgets, shows the touch
    /// prompt and starts the notice query. Failure only shows the AOS group again so the user can
    /// retry. In both cases the option screen's platform buttons are refreshed.
    /// </summary>
    public void UpdateAuthFinishedBtn(bool sucess)
    {
        if (sucess == true)
        {
            Debug.Log("UpdateAuthFinishedBtn - success");

            if (m_BtnGuest != null)
            {
                m_BtnGuest.SetActive(false);
            }

            if (m_wgAOSGroup != null)
            {
                m_wgAOSGroup.gameObject.SetActive(false);
            }

            if (m_TouchLabel != null)
            {
                m_TouchLabel.gameObject.SetActive(true);
            }

            if (NTitleManager.sm_Instance != null)
            {
                NTitleManager.sm_Instance.QueryNotice();
            }
        }
        else
        {
            Debug.Log("UpdateAuthFinishedBtn - false");
            if (m_wgAOSGroup != null)
            {
                m_wgAOSGroup.gameObject.SetActive(true);
            }
        }

        if (NGameOptionGui.sm_Instance != null)
        {
            NGameOptionGui.sm_Instance.UpdatePlatformLoginButtons();
        }
    }
    
}
