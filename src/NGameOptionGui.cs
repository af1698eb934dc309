/*
 * Drives the game's option screen by mirroring settings held in NConfigManager onto UI toggles,
 * sliders and labels, and writing user changes back. Start records the single live instance in
 * sm_Instance, shows the platform frame and coupon entry, then runs InitGui, which loads every
 * control from the stored settings and calls UpdatePlatformLoginButtons and
 * UpdateAccountLinkReward. Click handlers change one setting and then call the matching Update
 * method, so the screen stays a view of NConfigManager rather than holding state of its own.
 * Graphic changes go through UpdateGraphicOption, which can veto SSAO or depth of field and then
 * pushes the result to the main camera. Account actions (logout, leaving the game, platform
 * linking, service-center pages) hand off to NSession, NPlatformLoginManager and NetManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class NGameOptionGui : NGuiBase
{
    [HideInInspector]
    public static NGameOptionGui sm_Instance = null;
    /// <summary>
    /// Tab to select the next time the screen is enabled; OnEnable reads it once and resets it to
    /// 0, so tab 0 is never forced and a value above 0 applies to one opening only.
    /// </summary>
    public static int sm_InitTab;
    /// <summary>
    /// Tab toggles, indexed by the same number stored in sm_InitTab.
    /// </summary>
    public UIToggle[] m_Option;
    public UIToggle[] m_FrameToggles;
    /// <summary>
    /// Indexed by quality preset position, not by the stored quality value: index 0, 1, 2, 3 stand
    /// for GragrapicQuality 0, 2, 3, 4 (see InitGui and OnClick_Graphic).
    /// </summary>
    public UIToggle[] m_GraphicToggles;
    /// <summary>
    /// Indexed directly by NConfigManager.ScreenResolution.
    /// </summary>
    public UIToggle[] m_ScreenResToggles;

    public UISlider m_MusicSlider;
    public UIToggle m_MusicMuteToggle;

    public UISlider m_EffectSlider;
    public UIToggle m_EffectMuteToggle;

    public UILabel m_TxGameVersion;
    public UILabel m_TxUserGuidLabel;
    public UILabel m_TxUserGuid;

    /// <summary>
    /// Each On/Off pair below shows one setting: the On toggle takes the value and the Off toggle
    /// its negation (or, for the 0/1 push settings, value 1 and value 0).
    /// </summary>
    public UIToggle m_SkipUltimateToggleOn;
    public UIToggle m_SkipUltimateToggleOff;

    public UIToggle m_PushDayToggleOn;
    public UIToggle m_PushDayToggleOff;

    public UIToggle m_PushNightToggleOn;
    public UIToggle m_PushNightToggleOff;

    public UIToggle m_PushCrystalToggleOn;
    public UIToggle m_PushCrystalToggleOff;

    public UIToggle m_PushDaggerToggleOn;
    public UIToggle m_PushDaggerToggleOff;

    public UIToggle m_PushAchieveToggleOn;
    public UIToggle m_PushAchieveToggleOff;

    public UIToggle m_PushCombineToggleOn;
    public UIToggle m_PushCombineToggleOff;

    public UIToggle m_SkipCameraToggle;

    public UIToggle m_SimpleRewardToggleOn;
    public UIToggle m_SimpleRewardToggleOff;

    public UIToggle m_BloomToggle;
    public UIToggle m_ColorCollectToggle;
    public UIToggle m_FXAAToggle;
    public UIToggle m_DOFToggleOn;
    public UIToggle m_DOFToggleOff;
    public UIToggle m_SSAOToggleOn;
    public UIToggle m_SSAOToggleOff;
    public UIToggle m_SunShineToggle;
    public UIToggle m_CloudShadowToggle;

    public NEventWebpage m_ServiceCenterWebPage;

    public GameObject m_LoginPlz;

    public GameObject m_ServerPushGroup;

    public UILabel m_DeviceName;

    public GameObject m_GameLeaveBtn;
    public GameObject m_LogOutBtn;
    public GameObject m_IOSGameLeaveBtn;
    public GameObject m_IOSLogOutBtn;

    public GameObject m_AOSCustomerCenter;
    public GameObject m_IOSCustomerCenter;

    public GameObject m_wgIOSGroup;
    public GameObject m_wgAOSGroup;

    public UIButton m_btnGameCenter;
    public UIButton m_btnGooglePlay;
    public UIButton m_btnFaceBookForGameCenter;
    public UIButton m_btnFaceBookForGooglePlay;

    public UILabel m_lbGameCenterBtn;
    public UILabel m_lbGooglePlayBtn;
    public UILabel m_lbFaceBookForGameCenterBtn;
    public UILabel m_lbFaceBookForGooglePlayBtn;

    public GameObject m_FrameAndroid;
    public GameObject m_FrameIOS;

    public GameObject m_Cupon;

    /// <summary>
    /// Achievement index looked up in UpdateAccountLinkReward to find the reward shown for linking
    /// an account.
    /// </summary>
    public int m_AccountLinkIndex = 0;
    public GameObject m_AccountLinkRewardObject = null;
    public NUpdateItemInfo m_AccountLinkReward = null;
    public UITable m_AccountLinkTable = null;

    public GameObject m_LanguagePop;

    /// <summary>
    /// Number of failed service-center queries so far; WaitForSERVICE_CENTER raises it on each
    /// failure and resets it to 0 after the third.
    /// </summary>
    int m_TryCountServiceCenter = 0;

    public NGameOptionGui()
        : base()
    {
    }

    public void Awake()
    {

    }

    /// <summary>
    /// Starts hidden before platform and stage rules turn pieces back on; any group not set active
    /// below keeps whatever state the prefab gave it.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        sm_Instance = this;

        if (m_LanguagePop != null)
        {
            m_LanguagePop.SetActive(false);
        }

        if(m_wgIOSGroup != null)
            m_wgIOSGroup.SetActive(false);

        if(m_wgAOSGroup != null)
            m_wgAOSGroup.SetActive(false);

        if(m_wgAOSGroup != null)
            m_wgAOSGroup.SetActive(true);

        if (m_FrameAndroid != null)
        {
            m_FrameAndroid.SetActive(false);
        }
        if (m_FrameIOS != null)
        {
            m_FrameIOS.SetActive(false);
        }

        // Android, the Windows player and the Windows editor all get the Android frame; every
        // other platform falls through to the iOS frame.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform== RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (m_FrameAndroid != null)
            {
                m_FrameAndroid.SetActive(true);
            }
        }
        else
        {
            if (m_FrameIOS != null)
            {
                m_FrameIOS.SetActive(true);
            }
        }

        // The coupon entry is hidden only on the title stage; with no session at all it is shown.
        if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Title)
        {
            if (m_Cupon != null)
                m_Cupon.gameObject.SetActive(false);
            
        }
        else
        {
            if(m_Cupon != null)
                m_Cupon.gameObject.SetActive(true);
        }

        // InitGui has no yield before its end, so all its work runs during this call rather than
        // on a later frame.
        StartCoroutine(this.InitGui());
    }

    /// <summary>
    /// Clears the static handle so other code checking sm_Instance does not reach a destroyed
    /// screen.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    void OnEnable()
    {
        // Only a tab above 0 is applied; the matching toggle is set on and all others off, e.g.
        // sm_InitTab 2 with four tabs gives off, off, on, off.
        if (sm_InitTab > 0)
        {
            for (int i = 0; i < m_Option.Length; ++i)
            {
                if (m_Option != null &&
                    i < m_Option.Length &&
                    m_Option[i] != null)
                {
                    if (sm_InitTab == i)
                    {
                        m_Option[i].value = true;
                    }
                    else
                    {
                        m_Option[i].value = false;
                    }
                }
            }
            sm_InitTab = 0;
        }
    }

    /// <summary>
    /// Copies every stored setting onto its control; controls left unassigned in the inspector are
    /// skipped by the null checks, so a prefab may omit any of them.
    /// </summary>
    private IEnumerator InitGui()
    {
        if (m_TxUserGuid != null)
        {
            // The user id shown is the part of the session key before the first ':'; a key
            // "abc:xyz" shows "abc", and a key without ':' is shown whole.
            if (NSession.sm_Session != null && !string.IsNullOrEmpty(NSession.sm_Session.SessoinKey))
            {
                if(m_TxUserGuidLabel != null)
                {
                    m_TxUserGuidLabel.gameObject.SetActive(true);
                }

                string[] strTokken = NSession.sm_Session.SessoinKey.Split(':');
                if (strTokken.Length > 0)
                {
                    m_TxUserGuid.text = strTokken[0];
                }
            }
            else
            {
                if(m_TxUserGuidLabel != null)
                {
                    m_TxUserGuidLabel.gameObject.SetActive(false);
                }

                m_TxUserGuid.text = string.Empty;
            }
        }

        if (m_TxGameVersion != null)
        {
            m_TxGameVersion.text = Application.version;
        }
        if (m_MusicSlider != null)
        {
            m_MusicSlider.value = NConfigManager.VolumeMusic;
        }
        if (m_MusicMuteToggle != null)
        {
            m_MusicMuteToggle.value = NConfigManager.MuteMusic;
        }

        if (m_EffectSlider != null)
        {
            m_EffectSlider.value = NConfigManager.VolumeEffect;
        }
        if (m_EffectMuteToggle != null)
        {
            m_EffectMuteToggle.value = NConfigManager.MuteEffect;
        }

        if (m_SkipUltimateToggleOn != null)
        {
            m_SkipUltimateToggleOn.value = NConfigManager.OnSkipUltimate;
        }
        if (m_SkipUltimateToggleOff != null)
        {
            m_SkipUltimateToggleOff.value = !NConfigManager.OnSkipUltimate;
        }

        UpdatePushDay();

        UpdatePushNight();

        UpdatePushCrystal();

        UpdatePushDagger();
        
        if (m_PushAchieveToggleOn != null)
        {
            m_PushAchieveToggleOn.value = NConfigManager.EnableAchieve;
        }
        if (m_PushAchieveToggleOff != null)
        {
            m_PushAchieveToggleOff.value = !NConfigManager.EnableAchieve;
        }

        if (m_PushCombineToggleOn != null)
        {
            m_PushCombineToggleOn.value = NConfigManager.EnableCombine;
        }
        if (m_PushCombineToggleOff != null)
        {
            m_PushCombineToggleOff.value = !NConfigManager.EnableCombine;
        }

        if (m_SkipCameraToggle != null)
        {
            m_SkipCameraToggle.value = NConfigManager.SkillFocusCamera;
        }

        if (m_SimpleRewardToggleOn != null)
        {
            m_SimpleRewardToggleOn.value = NConfigManager.SimpleReward;
        }
        if (m_SimpleRewardToggleOff != null)
        {
            m_SimpleRewardToggleOff.value = !NConfigManager.SimpleReward;
        }

        // Maps stored quality to the toggle position: 2 gives 1, 3 gives 2, 4 gives 3, and any
        // other value, including 0 or 1, gives 0.
        int gfxIndex = 0;
        switch (NConfigManager.GragrapicQuality)
        {
            case 2:
                gfxIndex = 1;
                break;
            case 3:
                gfxIndex = 2;
                break;
            case 4:
                gfxIndex = 3;
                break;
            default:
                gfxIndex = 0;
                break;
        }
        if (m_GraphicToggles != null &&
            gfxIndex < m_GraphicToggles.Length &&
            m_GraphicToggles[gfxIndex] != null)
        {
            m_GraphicToggles[gfxIndex].value = true;
        }

        // The stored resolution indexes the toggles directly, so a negative or too large value
        // leaves every resolution toggle as it was.
        if (NConfigManager.ScreenResolution >= 0 &&
            m_ScreenResToggles != null &&
            NConfigManager.ScreenResolution < m_ScreenResToggles.Length &&
            m_ScreenResToggles[NConfigManager.ScreenResolution] != null)
        {
            m_ScreenResToggles[NConfigManager.ScreenResolution].value = true;
        }

        // Defaults to toggle 1 when RenderFrame matches no entry; when several entries match, the
        // last matching index wins because the loop does not stop early.
        gfxIndex = 1;
        for (int i = 0; i < NConstants.sm_Instance.m_GameFrameValue.Length; ++i)
        {
            if (NConstants.sm_Instance &&
                NConstants.sm_Instance.m_GameFrameValue[i] == NConfigManager.RenderFrame)
            {
                gfxIndex = i;
            }
        }
        if (m_FrameToggles != null &&
            gfxIndex < m_FrameToggles.Length &&
            m_FrameToggles[gfxIndex] != null)
        {
            m_FrameToggles[gfxIndex].value = true;
        }

        if (m_BloomToggle != null)
        {
            m_BloomToggle.value = NConfigManager.OnBloom;
        }
        if (m_ColorCollectToggle != null)
        {
            m_ColorCollectToggle.value = NConfigManager.OnColorCollect;
        }
        if (m_FXAAToggle != null)
        {
            m_FXAAToggle.value = NConfigManager.OnFXAA;
        }
        if (m_DOFToggleOn != null)
        {
            m_DOFToggleOn.value = NConfigManager.OnDof;
        }
        if (m_DOFToggleOff != null)
        {
            m_DOFToggleOff.value = !NConfigManager.OnDof;
        }
        if (m_SSAOToggleOn != null)
        {
            m_SSAOToggleOn.value = NConfigManager.OnSSAO;
        }
        if (m_SSAOToggleOff != null)
        {
            m_SSAOToggleOff.value = !NConfigManager.OnSSAO;
        }

        if (m_SunShineToggle != null)
        {
            m_SunShineToggle.value = NConfigManager.OnSunshine;
        }
        if (m_CloudShadowToggle != null)
        {
            m_CloudShadowToggle.value = NConfigManager.OnCloudShadow;
        }

        if (m_DeviceName != null)
        { 
            m_DeviceName.text = NConfigManager.smDeviceName;
        }


        // Login buttons and the account-link reward are refreshed last, after all setting controls
        // are filled.
        UpdatePlatformLoginButtons();
        UpdateAccountLinkReward(); 
        yield break;
    }

    /// <summary>
    /// Builds the item shown as the account-link reward: the reward's representative item if its
    /// index is above 0, otherwise the first reward entry as an item or as a currency icon.
    /// </summary>
    protected void UpdateAccountLinkReward()
    {
        // Without a reward widget there is nothing to fill, so the lookups below are skipped.
        if (m_AccountLinkReward == null)
        {
            return;
        }

        NRewardData rewardData = null;
        if (NDataManager.sm_Instance != null)
        {
            NAchieveData achieveData = NDataManager.sm_Instance.FindAchieveDataMap(m_AccountLinkIndex);
            if (achieveData != null)
            {
                NAchieveData.DetailStep detailStep = achieveData.GetDetail(NAchieveDetailType.Account_Interlock);
                if (detailStep != null)
                {
                    rewardData = detailStep.m_RewardData;
                }
            }
        }

        // If the achievement, its Account_Interlock step or its reward data is missing, the widget
        // keeps whatever it showed before.
        if (rewardData == null)
        {
            return;
        }

        NItemData showItemData = null;
        // Stays 1 when the representative item is used; only the first-reward path replaces it
        // with that reward's minimum count.
        int count = 1;
        if (rewardData.m_RepresentativeItemIndex > 0)
        {
            showItemData = NDataManager.sm_Instance.FindItemData(rewardData.m_RepresentativeItemIndex);
        }
        else
        {
            NRewardData.NRewardBase rewardBase = null;
            if (rewardData.m_Rewards.Count > 0)
            {
                rewardBase = rewardData.m_Rewards[0];
            }

            if (rewardBase != null)
            {
                // Item rewards show their first item; the listed currency repositories show a
                // shared wealth entry from NConstants; any other repository leaves nothing to
                // show, which hides the widget.
                switch (rewardBase.Reposit)
                {
                    case NRewardReposit.ItemInven:
                        {
                            NItemData[] itemDatas = rewardBase.GetItems();
                            if (itemDatas != null && itemDatas.Length > 0)
                            {
                                showItemData = itemDatas[0];
                            }
                        }
                        break;
                    case NRewardReposit.GoldInven:
                    case NRewardReposit.RubyInven:
                    case NRewardReposit.FlagInven:
                    case NRewardReposit.CrystalInven:
                    case NRewardReposit.DiamondInven:
                    case NRewardReposit.HonorInven:
                    case NRewardReposit.ScalesInven:
                        {
                            showItemData = NConstants.GetWealthData(rewardBase.Reposit);
                        }
                        break;
                }

                count = rewardBase.GetCount(NRewardData.NRewardBase.CountType.Min);
            }
        }


        NItemInstance itemInst = null;
        if (showItemData != null)
        {
            itemInst = new NItemInstance(showItemData);
            itemInst.m_ItemCount = count;
        }

        // Hidden when no item was found; Item_Inst is still set, to null in that case.
        m_AccountLinkReward.gameObject.SetActive(showItemData == null ? false : true);
        m_AccountLinkReward.Item_Inst = itemInst;

        // The table is repositioned because showing or hiding the reward changes the layout of its
        // rows.
        if (m_AccountLinkTable != null)
        {
            m_AccountLinkTable.Reposition();
        }
    }


    /// <summary>
    /// Sets each link button's enabled state and label from link status, then decides which account
    /// controls are visible from the session and stage, and finally picks the login prompt or the
    /// server push group.
    /// </summary>
    public void UpdatePlatformLoginButtons()
    {
        if (NPlatformLoginManager.sm_Instance != null)
        {
            // A platform counts as done when the player either logged in with it or linked it; the
            // button is then disabled and labelled as linked.
            if (NPlatformLoginManager.IsLoginAtPlatformCode(PlatformCode.IOS) || NPlatformLoginManager.IsLinkedAtPlatformCode(PlatformCode.IOS))
            {
                if (m_btnGameCenter != null)
                {
                    m_btnGameCenter.isEnabled = false;
                }

                if (m_lbGameCenterBtn != null)
                    m_lbGameCenterBtn.text = NUtil.Localize("Label_Login_GameCenter_Linked");
            }
            else
            {
                if (m_btnGameCenter != null)
                {
                    m_btnGameCenter.isEnabled = true;
                }

                if (m_lbGameCenterBtn != null)
                    m_lbGameCenterBtn.text = NUtil.Localize("Label_Login_GameCenter_Link");
            }

            if (NPlatformLoginManager.IsLoginAtPlatformCode(PlatformCode.AOS) || NPlatformLoginManager.IsLinkedAtPlatformCode(PlatformCode.AOS))
            {
                if (m_btnGooglePlay != null)
                {
                    m_btnGooglePlay.isEnabled = false;
                }

                if (m_lbGooglePlayBtn != null)
                    m_lbGooglePlayBtn.text = NUtil.Localize("Label_Login_Google_Linked");
            }
            else
            {
                if (m_btnGooglePlay != null)
                {
                    m_btnGooglePlay.isEnabled = true;
                }

                if (m_lbGooglePlayBtn != null)
                    m_lbGooglePlayBtn.text = NUtil.Localize("Label_Login_Google_Link");
            }

            // A linked FaceBook account hides the link reward; otherwise the reward stays visible
            // until the Account_Interlock achievement is complete.
            if (NPlatformLoginManager.IsLoginAtPlatformCode(PlatformCode.FaceBook) || NPlatformLoginManager.IsLinkedAtPlatformCode(PlatformCode.FaceBook))
            {
                if (m_btnFaceBookForGameCenter != null)
                {
                    m_btnFaceBookForGameCenter.isEnabled = false;
                }

                if (m_btnFaceBookForGooglePlay != null)
                {
                    m_btnFaceBookForGooglePlay.isEnabled = false;
                }

                if (m_lbFaceBookForGameCenterBtn != null)
                    m_lbFaceBookForGameCenterBtn.text = NUtil.Localize("Label_Login_FaceBook_Linked");

                if (m_lbFaceBookForGooglePlayBtn != null)
                    m_lbFaceBookForGooglePlayBtn.text = NUtil.Localize("Label_Login_FaceBook_Linked");


                if (m_AccountLinkRewardObject != null)
                {
                    m_AccountLinkRewardObject.SetActive(false);
                }

            }
            else
            {  
                if (m_btnFaceBookForGameCenter != null)
                {
                    m_btnFaceBookForGameCenter.isEnabled = true;
                }

                if (m_btnFaceBookForGooglePlay != null)
                {
                    m_btnFaceBookForGooglePlay.isEnabled = true;
                }

                if (m_lbFaceBookForGameCenterBtn != null)
                    m_lbFaceBookForGameCenterBtn.text = NUtil.Localize("Label_Login_FaceBook_Link");

                if (m_lbFaceBookForGooglePlayBtn != null)
                    m_lbFaceBookForGooglePlayBtn.text = NUtil.Localize("Label_Login_FaceBook_Link");


                if (NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsArchiveComplete(NAchieveDetailType.Account_Interlock))
                {
                    if (m_AccountLinkRewardObject != null)
                    {
                        m_AccountLinkRewardObject.SetActive(false);
                    }
                }
                else
                {
                    if (m_AccountLinkRewardObject != null)
                    {
                        m_AccountLinkRewardObject.SetActive(true);
                    }
                }

                
            }

            // This visibility pass runs after the link pass above, so at the title stage or with
            // no session it hides the reward object even when the link pass had just shown it.
            if (NSession.sm_Session == null)
            {
                if (m_wgIOSGroup != null)
                    m_wgIOSGroup.SetActive(false);

                if (m_wgAOSGroup != null)
                    m_wgAOSGroup.SetActive(false);

                if (m_GameLeaveBtn != null)
                    m_GameLeaveBtn.gameObject.SetActive(false);

                if (m_LogOutBtn != null)
                    m_LogOutBtn.gameObject.SetActive(false);

                if (m_IOSGameLeaveBtn != null)
                    m_IOSGameLeaveBtn.gameObject.SetActive(false);

                if (m_IOSLogOutBtn != null)
                    m_IOSLogOutBtn.gameObject.SetActive(false);

                if (m_AOSCustomerCenter != null)
                    m_AOSCustomerCenter.gameObject.SetActive(false);

                if (m_IOSCustomerCenter != null)
                    m_IOSCustomerCenter.gameObject.SetActive(false);

                if (m_btnGameCenter != null)
                    m_btnGameCenter.gameObject.SetActive(false);

                if (m_btnGooglePlay != null)
                    m_btnGooglePlay.gameObject.SetActive(false);

                if (m_btnFaceBookForGameCenter != null)
                    m_btnFaceBookForGameCenter.gameObject.SetActive(false);

                if (m_btnFaceBookForGooglePlay != null)
                    m_btnFaceBookForGooglePlay.gameObject.SetActive(false);

                if (m_AccountLinkRewardObject != null)
                {
                    m_AccountLinkRewardObject.SetActive(false);
                }
            }
            else if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Title)
            {
                if (NPlatformLoginManager.authenticated())
                {
                    if (m_wgIOSGroup != null)
                        m_wgIOSGroup.SetActive(false);

                    if (m_wgAOSGroup != null)
                        m_wgAOSGroup.SetActive(false);                
                }

                if (m_GameLeaveBtn != null)
                    m_GameLeaveBtn.gameObject.SetActive(false);

                if (m_LogOutBtn != null)
                    m_LogOutBtn.gameObject.SetActive(false);

                if (m_IOSGameLeaveBtn != null)
                    m_IOSGameLeaveBtn.gameObject.SetActive(false);

                if (m_IOSLogOutBtn != null)
                    m_IOSLogOutBtn.gameObject.SetActive(false);

                if (m_AOSCustomerCenter != null)
                    m_AOSCustomerCenter.gameObject.SetActive(false);

                if (m_IOSCustomerCenter != null)
                    m_IOSCustomerCenter.gameObject.SetActive(false);
                if (NPlatformLoginManager.authenticated())
                {
                    if (m_btnGameCenter != null)
                        m_btnGameCenter.gameObject.SetActive(false);

                    if (m_btnGooglePlay != null)
                        m_btnGooglePlay.gameObject.SetActive(false);

                    if (m_btnFaceBookForGameCenter != null)
                        m_btnFaceBookForGameCenter.gameObject.SetActive(false);

                    if (m_btnFaceBookForGooglePlay != null)
                        m_btnFaceBookForGooglePlay.gameObject.SetActive(false);
                }

                if (m_AccountLinkRewardObject != null)
                {
                    m_AccountLinkRewardObject.SetActive(false);
                }
            }
            else
            {
                if (NPlatformLoginManager.authenticated())
                {
                    if (m_GameLeaveBtn != null)
                        m_GameLeaveBtn.gameObject.SetActive(true);

                    if (m_LogOutBtn != null)
                        m_LogOutBtn.gameObject.SetActive(true);

                    if (m_IOSGameLeaveBtn != null)
                        m_IOSGameLeaveBtn.gameObject.SetActive(true);

                    if (m_IOSLogOutBtn != null)
                        m_IOSLogOutBtn.gameObject.SetActive(true);

                    if (m_AOSCustomerCenter != null)
                        m_AOSCustomerCenter.gameObject.SetActive(true);

                    if (m_IOSCustomerCenter != null)
                        m_IOSCustomerCenter.gameObject.SetActive(true);
                }
                else
                {
                    if (m_GameLeaveBtn != null)
                        m_GameLeaveBtn.gameObject.SetActive(false);

                    if (m_LogOutBtn != null)
                        m_LogOutBtn.gameObject.SetActive(false);

                    if (m_IOSGameLeaveBtn != null)
                        m_IOSGameLeaveBtn.gameObject.SetActive(false);

                    if (m_IOSLogOutBtn != null)
                        m_IOSLogOutBtn.gameObject.SetActive(false);

                    if (m_AOSCustomerCenter != null)
                        m_AOSCustomerCenter.gameObject.SetActive(false);

                    if (m_IOSCustomerCenter != null)
                        m_IOSCustomerCenter.gameObject.SetActive(false);

                }
            }
        }

        // With no session isTitle is false, so the server push group shows and the login prompt
        // hides; this part runs even when NPlatformLoginManager has no instance.
        bool isTitle = NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Title;
        if (m_LoginPlz != null)
        { 
            m_LoginPlz.SetActive(isTitle);             
        }
        if (m_ServerPushGroup != null)
        {
            m_ServerPushGroup.SetActive(!isTitle);
        }
    }

    /// <summary>
    /// The confirmation calls UserLogout by name through NEventDelegate, so renaming that method
    /// breaks the Yes button.
    /// </summary>
    public void OnClick_Logout()
    {
        NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Option_LogOut"), new NEventDelegate(this, "UserLogout"), null);
    }

    /// <summary>
    /// Clears settings and session, resets the troop selection to the first troop, sends the scene
    /// back to the patch stage, then drops the game and guild connections and platform login state.
    /// </summary>
    public void UserLogout()
    {
        NConfigManager.Clear();

        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.Reset();
        }

        if (NCardTroopInven.sm_Instance)
        {
            NCardTroopInven.sm_Instance.SelectedTroopsNo = NTroopsNo.TroopsNo_1;
        }

        // ToSceneStage must be set before LoadToSceneStage, which loads the stage stored there.
        if (NSession.sm_Session)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Patch;
        }

        if (NManagerBase.sm_BaseInstance)
        {
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
        }

        if (NetManager.sm_Instance != null)
        {
            NetManager.sm_Instance.Disconnect();
            NetManager.sm_Instance.DisconnectGuild();
        }

        if (NPlatformLoginManager.sm_Instance != null)
        {
            NPlatformLoginManager.sm_Instance.Clear();
        }
    }

    /// <summary>
    /// Starts the linked-platform query on the session's object, so the coroutine keeps running if
    /// this screen closes.
    /// </summary>
    public void CheckLeaveGame()
    {
        if (NSession.sm_Session != null)
        {

            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GetLinkedPlatform());

        }
    }

    public void SendLeveGame()
    {
        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_LeaveGame());
        }
    }

    /// <summary>
    /// Builds the leave confirmation from the list of platform codes; more than one code selects
    /// the several-device message, otherwise the plain one, including for null or an empty list.
    /// </summary>
    public void RecvLeveGame(List<PlatformCode> code)
    {
        string ment = "";
        int nLevel = 0;
        string nickName = string.Empty;

        // The name shown is "Lv." plus level, a space and the nickname, e.g. level 12 and nickname
        // Kim give "Lv.12 Kim"; without a user instance it is empty.
        if (NUserInstance.sm_Instance != null)
        {
            nLevel = NUserInstance.sm_Instance.UserLevel;
            nickName = "Lv." + nLevel.ToString() + " " + NUserInstance.sm_Instance.m_NickName;
        }
        
        if (code != null && code.Count > 1)
        {
            ment =
           string.Format(NUtil.Localize("MEMBER_LEAVE_MOREDEVICE_MSG"), nickName);
        }
        else
        {
            ment =
           string.Format(NUtil.Localize("MEMBER_LEAVE_MSG"), nickName);
        }

        // Yes calls SendLeveGame by name through NEventDelegate, so that method name must stay as
        // it is.
        NMessageBoxYesNo.OpenMessageBoxYesNo(ment, new NEventDelegate(this, "SendLeveGame"), null);
    }

    public void OnClick_WebPageCafe()
    {
        Application.OpenURL("http://cafe.naver.com/examplegamecafe");
    }

    /// <summary>
    /// Opens the coupon popup as a pushed dialog from the given asset path.
    /// </summary>
    public void OnClick_Coupon()
    {
        if (NManagerBase.sm_BaseInstance != null)
            NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/etc/NGameOptionCouponPopupPreFab.prefab");
    }

    /// <summary>
    /// Opens the help desk page in the system browser with user, device, version and market type
    /// passed as query parameters.
    /// </summary>
    public void OnClick_WebPageServiceCenter()
    {
        string url = "https://helpdesk.example/";
        if (NConstants.sm_Instance == null)
        {
            return;
        }

        // The market type enum is sent as its integer value.
        int platfrom = (int)NApplication.GetMarketType();

        string userId = string.Empty;
        if (NSession.sm_Session != null)
        {
            userId = NSession.sm_Session.SessoinKey.Split(':')[0];
        }

        string userNickName = (NUserInstance.sm_Instance != null) ? NUserInstance.sm_Instance.m_NickName : string.Empty;

        // The nickname's UTF-8 bytes are written one by one as '%' plus lowercase hex, e.g. "A"
        // (0x41) becomes "%41"; the nickname is used in that form in the query.
        byte[] windows949Bytes = System.Text.Encoding.UTF8.GetBytes(userNickName);

        string nickEncode = string.Empty;

        for (int i = 0; i < windows949Bytes.Length; ++i)
        {
            nickEncode += string.Format("%{0}", windows949Bytes[i].ToString("x"));
        }

        // Spaces in the device model and OS version are replaced with '_' so they can sit in the
        // query string without encoding.
        string device_info = string.IsNullOrEmpty(SystemInfo.deviceModel) ? string.Empty : SystemInfo.deviceModel;
        device_info = device_info.Replace(" ", "_");
        Debug.Log(device_info);

        string os_var = string.Empty;
		os_var = NApplication.OSVersion();
        os_var = os_var.Replace(" ", "_");
			
        string game_ver = string.Empty;
        if (!string.IsNullOrEmpty(Application.version))
        {
            game_ver = Application.version;
        }

        string query = string.Format("{0}?game_name={1}&user_app_id={2}&user_nickname={3}&device_info={4}&game_ver={5}&os_ver={6}&platform={7}",
                                                            url, NConstants.sm_Instance.Helpdesk_game_name, userId, nickEncode, device_info, game_ver, os_var, platfrom);

        Debug.Log("query=" + query);

        Application.OpenURL(query);
    }

	/// <summary>
	/// Picks the FAQ address from the selected server (LIVE or TEST, TEST also being the default),
	/// builds the same query fields as the help desk page but with the nickname unencoded, and
	/// requests it before opening the page.
	/// </summary>
	public void OnClick_QueryServiceCenter()
	{
		string url = "http://test-cs.example/support/faq/topFaq.jsp";

		if (NSession.sm_Session != null)
		{
			switch (NSession.sm_Session.UDWSelecteServer)
			{
			case NSession.UDWServerList.LIVE:
				url = "https://cs.example/support/faq/topFaq.jsp";
				break;
			case NSession.UDWServerList.TEST:
				url = "http://test-cs.example/support/faq/topFaq.jsp";
				break;
			}
		}
        // Stops before any request when NConstants has no instance, because the query needs
        // UDW_ssn and the wait needs UDW_TimeOUT.
        if (NConstants.sm_Instance == null)
        {
            return;
        }

        int platfrom = (int)NApplication.GetMarketType();

        string userId = string.Empty;
        if (NSession.sm_Session != null)
        {
            // An empty session key ends the query here with only a log line; with no session at
            // all the user id stays empty and the query goes ahead.
            if (string.IsNullOrEmpty(NSession.sm_Session.SessoinKey))
            {
                Debug.Log("SessoinKey is Null");             
                return;
            }
            string[] array = NSession.sm_Session.SessoinKey.Split(':');
            userId = array[0].ToString();
            
        }

        string userNickName = (NUserInstance.sm_Instance != null) ? NUserInstance.sm_Instance.m_NickName : string.Empty;

        string device_info = string.IsNullOrEmpty(SystemInfo.deviceModel) ? string.Empty : SystemInfo.deviceModel;
        device_info = device_info.Replace(" ", "_");
        Debug.Log(device_info);

        string os_var = string.Empty;
		os_var = NApplication.OSVersion();
        os_var = os_var.Replace(" ", "_");

        string game_ver = string.IsNullOrEmpty(Application.version) ? string.Empty : Application.version;

        string query = string.Format("{0}?game_name={1}&user_app_id={2}&user_nickname={3}&device_info={4}&game_ver={5}&os_ver={6}&platform={7}",
                                                            url, NConstants.sm_Instance.UDW_ssn, userId, userNickName, device_info, game_ver, os_var, platfrom);

		Debug.Log("QueryServiceCenter=" + query);

		// The request is started now and polled by WaitForSERVICE_CENTER, which opens the page
		// only if this address answers.
		WWW www = new WWW(query);
		StartCoroutine(WaitForSERVICE_CENTER(www, query));
	}
    
    /// <summary>
    /// Waits for the request to finish within UDW_TimeOUT seconds and, on error or timeout, raises
    /// the retry count and starts a whole new query by calling OnClick_QueryServiceCenter again.
    /// </summary>
    private IEnumerator WaitForSERVICE_CENTER(WWW www, string url)
    {
        float _TimeOut = 0.0f;
        
        // The check runs at the start of each wait: after three failures (count 0 to 1 to 2 to 3)
        // the fourth query's wait shows the network message, resets the count to 0 and does not
        // open the page.
        if(m_TryCountServiceCenter >= 3)
        {
            NOkMessageBoxV4.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                NUtil.Localize("Message_System_Check_Network_Connect"), null, string.Empty);

            m_TryCountServiceCenter = 0;
            yield break;
        }
        
        while (www.isDone == false && _TimeOut < NConstants.sm_Instance.UDW_TimeOUT)
        {
            // Unscaled time keeps the timeout in real seconds even when Time.timeScale is changed
            // or 0.
            _TimeOut += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (string.IsNullOrEmpty(www.error) == false || _TimeOut >= NConstants.sm_Instance.UDW_TimeOUT)
        {
            ++m_TryCountServiceCenter;
            OnClick_QueryServiceCenter();
            yield break;
        }

        OpenServiceCenterWebPage(url);
    }


    /// <summary>
    /// Creates a copy of the webpage prefab as a child of the object named "UI Camera", titles it
    /// as the customer center and loads the given URL; it does nothing if that object is missing.
    /// </summary>
    public void OpenServiceCenterWebPage(string url)
	{
		if (m_ServiceCenterWebPage != null)
		{
			if (m_ServiceCenterWebPage == null || m_ServiceCenterWebPage.gameObject == null)
			{
				return;
			}
			GameObject uiCamera = GameObject.Find("UI Camera");
			if (uiCamera == null)
			{
				Debug.Log("not exist UI Camera.");
				return;
			}

			GameObject goWebPage = AddChild(uiCamera, m_ServiceCenterWebPage.gameObject);

			NEventWebpage uiWebPage = goWebPage.GetComponent<NEventWebpage>();

			if (uiWebPage == null)
			{
				Debug.Log("NEventWebpage NULL");
				return;
			}
			uiWebPage.TITLE = NUtil.Localize("Label_Option_Customer_Center");
			uiWebPage.SetURL(url);
		}
	}
	
    public void OnClick_Frame0()
    {
        OnClick_Frame(0);
    }

    public void OnClick_Frame1()
    {
        OnClick_Frame(1);
    }

    public void OnClick_Frame2()
    {
        OnClick_Frame(2);
    }

    /// <summary>
    /// Marks the chosen frame toggle and stores the frame rate at the same index of NConstants'
    /// frame table as RenderFrame.
    /// </summary>
    public void OnClick_Frame(int nValue)
    {

        if (m_FrameToggles != null &&
            nValue < m_FrameToggles.Length &&
            m_FrameToggles[nValue] != null)
        {
            m_FrameToggles[nValue].value = true;
        }

        if (NConstants.sm_Instance && 
            nValue < NConstants.sm_Instance.m_GameFrameValue.Length)
        {
            NConfigManager.RenderFrame = NConstants.sm_Instance.m_GameFrameValue[nValue];
        }
    }

    /// <summary>
    /// Each graphic button applies its preset and then refreshes the graphic controls.
    /// </summary>
    public void OnClick_Graphic0()
    {
        OnClick_Graphic(0);
        UpdateGraphicOption();
    }

    public void OnClick_Graphic1()
    {      
        OnClick_Graphic(1);
        UpdateGraphicOption();
    }

    public void OnClick_Graphic2()
    {
        OnClick_Graphic(2);
        UpdateGraphicOption();
    }

    public void OnClick_Graphic3()
    {
        OnClick_Graphic(3);
        UpdateGraphicOption();
    }

    /// <summary>
    /// Applies a quality preset: index 0 stores quality 0, 1 stores 2, 2 stores 3, and 3 stores 4,
    /// each with its own light shader, resolution and effect flags; nothing changes and no message
    /// shows if that quality is already stored.
    /// </summary>
    public void OnClick_Graphic(int nValue)
    {
        if (m_GraphicToggles != null &&
            nValue < m_GraphicToggles.Length &&
            m_GraphicToggles[nValue] != null)
        {
            m_GraphicToggles[nValue].value = true;
        }

        bool showAlert = false;
        switch (nValue)
        {
            // Preset 1 keeps the plain light shader, uses resolution 1 and turns color correction
            // on.
            case 1:
                {
                    if (NConfigManager.GragrapicQuality != 2)
                    {
                        NConfigManager.GragrapicQuality = 2;
                        if (NGameManager.sm_GameManager != null)
                        {
                            NGameManager.sm_GameManager.SetLightShader(false);
                        }
                        SetScreenResolution(1);
                        showAlert = true;

                        //ssao, dof 끄기
                        NConfigManager.OnColorCollect = true;
                        NConfigManager.OnDof = false;
                        NConfigManager.OnSSAO = false;
                    }
                }
                break;
            // Preset 2 switches the light shader on and uses resolution 2.
            case 2:
                {
                    if (NConfigManager.GragrapicQuality != 3)
                    {
                        NConfigManager.GragrapicQuality = 3;
                        if (NGameManager.sm_GameManager != null)
                        {
                            NGameManager.sm_GameManager.SetLightShader(true);
                        }
                        SetScreenResolution(2);
                        showAlert = true;

                        //ssao, dof 끄기
                        NConfigManager.OnColorCollect = true;
                        NConfigManager.OnDof = false;
                        NConfigManager.OnSSAO = false;
                    }                    
                }
                break;
            // Preset 3 is preset 2 with SSAO turned on; UpdateGraphicOption below turns it back
            // off if the device check fails.
            case 3:
                {
                    if (NConfigManager.GragrapicQuality != 4)
                    {
                        NConfigManager.GragrapicQuality = 4;
                        if (NGameManager.sm_GameManager != null)
                        {
                            NGameManager.sm_GameManager.SetLightShader(true);
                        }
                        SetScreenResolution(2);
                        showAlert = true;

                        NConfigManager.OnColorCollect = true;
                        NConfigManager.OnDof = false;
                        NConfigManager.OnSSAO = true;
                    }
                }
                break;
            // Any index other than 1, 2 or 3 takes the lowest preset, quality 0 and resolution 0,
            // with color correction, depth of field and SSAO all off.
            default:
                {
                    if (NConfigManager.GragrapicQuality != 0)
                    {
                        NConfigManager.GragrapicQuality = 0;
                        if (NGameManager.sm_GameManager != null)
                        {
                            NGameManager.sm_GameManager.SetLightShader(false);
                        }
                        SetScreenResolution(0);
                        showAlert = true;

                        //ssao, dof 끄기
                        NConfigManager.OnColorCollect = false;
                        NConfigManager.OnDof = false;
                        NConfigManager.OnSSAO = false;
                    }
                }
                break;
        }

        // Runs after the preset so the device check and the toggles see the new flags.
        UpdateGraphicOption();

        if (showAlert)
        {
            string title = NUtil.Localize("Message_Option_GraphicSet_Name");
            string desc = NUtil.Localize("Message_Option_GraphicSet");

            NOkMessageBox.OpenMessageBox(title, desc, null, string.Empty);
        }
    }

    public void OnClick_ScreenResolution(int nValue)
    {
        SetScreenResolution(nValue);
    }

    /// <summary>
    /// Writes and applies the resolution only when it differs, so choosing the current one neither
    /// reapplies it nor touches the toggles.
    /// </summary>
    public void SetScreenResolution(int nValue)
    {
        if (NConfigManager.ScreenResolution != nValue)
        {
            NConfigManager.ScreenResolution = nValue;
            NConfigManager.UpdateScreenResolution();
            if (m_ScreenResToggles != null &&
                nValue < m_ScreenResToggles.Length &&
                m_ScreenResToggles[nValue] != null)
            {
                m_ScreenResToggles[nValue].value = true;
            }
        }
    }

    /// <summary>
    /// Copies the slider value into the stored music volume; the mute toggle is refreshed but mute
    /// is left unchanged.
    /// </summary>
    public void OnChange_BGM()
    {
        if (m_MusicSlider != null)
        {
            NConfigManager.VolumeMusic = m_MusicSlider.value;
        }

        UpdateMuteBGM();
    }

    /// <summary>
    /// Flips the stored mute flag rather than reading the toggle, so the toggle is redrawn from the
    /// stored value afterwards.
    /// </summary>
    public void OnClick_BGM()
    {
        NConfigManager.MuteMusic = !NConfigManager.MuteMusic;
        UpdateMuteBGM();
    }

    private void UpdateMuteBGM()
    {
        if (m_MusicMuteToggle != null)
        {
            m_MusicMuteToggle.value = NConfigManager.MuteMusic;
        }
    }

    /// <summary>
    /// Same as OnChange_BGM, for effect volume.
    /// </summary>
    public void OnChange_Effect()
    {
        if (m_EffectSlider != null)
        {
            NConfigManager.VolumeEffect = m_EffectSlider.value;
        }

        UpdateMuteEffect();
    }

    public void OnClick_Effect()
    {
        NConfigManager.MuteEffect = !NConfigManager.MuteEffect;
        UpdateMuteEffect();
    }

    private void UpdateMuteEffect()
    {
        if (m_EffectMuteToggle != null)
        {
            m_EffectMuteToggle.value = NConfigManager.MuteEffect;
        }
    }

    void UpdateSkipUltimate()
    {
        if (m_SkipUltimateToggleOn != null)
        {
            m_SkipUltimateToggleOn.value = NConfigManager.OnSkipUltimate;
        }
        if (m_SkipUltimateToggleOff != null)
        {
            m_SkipUltimateToggleOff.value = !NConfigManager.OnSkipUltimate;
        }
    }

    /// <summary>
    /// Stored push values are 0 or 1; any other value turns both toggles of the pair off.
    /// </summary>
    void UpdatePushDay()
    {
        if (m_PushDayToggleOn != null)
        {
            m_PushDayToggleOn.value = NConfigManager.pushDay == 1 ? true : false;
        }
        if (m_PushDayToggleOff != null)
        {
            m_PushDayToggleOff.value = NConfigManager.pushDay == 0 ? true : false;
        }
    }

    void UpdatePushNight()
    {
        if (m_PushNightToggleOn != null)
        {
            m_PushNightToggleOn.value = NConfigManager.pushNight == 1 ? true : false;
        }
        if (m_PushNightToggleOff != null)
        {
            m_PushNightToggleOff.value = NConfigManager.pushNight == 0 ? true : false;
        }
    }

    void UpdatePushCrystal()
    {
        if (m_PushCrystalToggleOn != null)
        {
            m_PushCrystalToggleOn.value = NConfigManager.pushCrystal == 1 ? true : false;
        }
        if (m_PushCrystalToggleOff != null)
        {
            m_PushCrystalToggleOff.value = NConfigManager.pushCrystal == 0 ? true : false;
        }
    }

    void UpdatePushDagger()
    {
        if (m_PushDaggerToggleOn != null)
        {
            m_PushDaggerToggleOn.value = NConfigManager.pushdagger == 1 ? true : false;
        }
        if (m_PushDaggerToggleOff != null)
        {
            m_PushDaggerToggleOff.value = NConfigManager.pushdagger == 0 ? true : false;
        }
    }
    
    void UpdateSkipAchieve()
    {
        if (m_PushAchieveToggleOn != null)
        {
            m_PushAchieveToggleOn.value = NConfigManager.EnableAchieve;
        }
        if (m_PushAchieveToggleOff != null)
        {
            m_PushAchieveToggleOff.value = !NConfigManager.EnableAchieve;
        }
    }

    void UpdateSkipCombine()
    {
        if (m_PushCombineToggleOn != null)
        {
            m_PushCombineToggleOn.value = NConfigManager.EnableCombine;
        }
        if (m_PushCombineToggleOff != null)
        {
            m_PushCombineToggleOff.value = !NConfigManager.EnableCombine;
        }
    }

    void UpdateSkipCamera()
    {
        if (m_SkipCameraToggle != null)
        {
            m_SkipCameraToggle.value = NConfigManager.SkillFocusCamera;
        }
    }

    void UpdateSimpleReward()
    {
        if (m_SimpleRewardToggleOn != null)
        {
            m_SimpleRewardToggleOn.value = NConfigManager.SimpleReward;
        }
        if (m_SimpleRewardToggleOff != null)
        {
            m_SimpleRewardToggleOff.value = !NConfigManager.SimpleReward;
        }
    }

    public void OnClick_Bloom()
    {
    }

    /// <summary>
    /// Each toggle handler flips the stored flag and then redraws all graphic controls and
    /// reapplies them to the camera.
    /// </summary>
    public void OnClick_ColorCollect()
    {
        NConfigManager.OnColorCollect = !NConfigManager.OnColorCollect;
        UpdateGraphicOption();
    }

    public void OnClick_FXAA()
    {
        NConfigManager.OnFXAA = !NConfigManager.OnFXAA;
        UpdateGraphicOption();
    }

    /// <summary>
    /// Turning depth of field on needs a Yes in the confirmation, which calls TurnOnDOF by name; if
    /// it is already on, no box opens.
    /// </summary>
    public void OnClick_DOF_On()
    {
        if (NConfigManager.OnDof)
        {
            return;
        }

        NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Option_Need_VeryHighDevice"),
            new NEventDelegate(this, "TurnOnDOF"), null);
    }

    public void OnClick_DOF_Off()
    {
        NConfigManager.OnDof = false;
        UpdateGraphicOption();
    }

    /// <summary>
    /// UpdateGraphicOption may turn the flag back off at once if the device check fails.
    /// </summary>
    public void TurnOnDOF()
    {
        NConfigManager.OnDof = true;
        UpdateGraphicOption();
    }

    /// <summary>
    /// Same confirm-then-enable flow as depth of field, calling TurnOnSSAO by name.
    /// </summary>
    public void OnClick_SSAO_On()
    {
        if (NConfigManager.OnSSAO)
        {
            return;
        }

        NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Option_Need_HighDevice"),
            new NEventDelegate(this, "TurnOnSSAO"), null);
    }

    public void OnClick_SSAO_Off()
    {
        NConfigManager.OnSSAO = false;
        UpdateGraphicOption();
    }

    public void TurnOnSSAO()
    {
        NConfigManager.OnSSAO = true;
        UpdateGraphicOption();
    }

    public void OnClick_Sunshine()
    {
        NConfigManager.OnSunshine = !NConfigManager.OnSunshine;
        UpdateGraphicOption();
    }

    public void OnClick_CloudShadow()
    {
        NConfigManager.OnCloudShadow = !NConfigManager.OnCloudShadow;
        UpdateGraphicOption();
    }

    public void OnClick_SkipUltimateOn()
    {
        NConfigManager.OnSkipUltimate = true;
        UpdateSkipUltimate();
    }

    public void OnClick_SkipUltimateOff()
    {
        NConfigManager.OnSkipUltimate = false;
        UpdateSkipUltimate();
    }

    /// <summary>
    /// Does nothing while NNotice.sm_Instance is set or when the value is already 1; otherwise
    /// stores 1, redraws, updates the application's push options and sends the value through a
    /// session coroutine.
    /// </summary>
    public void OnClick_PushDayOn()
    {
        if( NNotice.sm_Instance != null)
            return;
        
        if (NConfigManager.pushDay == 1)
            return;

        NConfigManager.pushDay = 1;
        UpdatePushDay();

        if (NApplication.sm_Instance != null)
        {
            NApplication.sm_Instance.PushOption();
        }

        // NSession.sm_Session is used here without a null check, after the local value has already
        // been stored.
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PushOption(NConfigManager.pushDay));
    }

    public void OnClick_PushDayOff()
    {
        if( NNotice.sm_Instance != null)
            return;

        if (NConfigManager.pushDay == 0)
            return;

        NConfigManager.pushDay = 0;
        UpdatePushDay();

        if (NApplication.sm_Instance != null)
        {
            NApplication.sm_Instance.PushOption();
        }

        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PushOption(NConfigManager.pushDay));
    }

    /// <summary>
    /// Same flow as the day setting, for the night push value.
    /// </summary>
    public void OnClick_PushNightOn()
    {
        if( NNotice.sm_Instance != null)
            return;

        if (NConfigManager.pushNight == 1)
            return;

        NConfigManager.pushNight = 1;
        UpdatePushNight();

        if (NApplication.sm_Instance != null)
        {
            NApplication.sm_Instance.PushOption();
        }

        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PushOption(NConfigManager.pushNight)); 
    }

    public void OnClick_PushNightOff()
    {
        if( NNotice.sm_Instance != null)
            return;

        if (NConfigManager.pushNight == 0)
            return;

        NConfigManager.pushNight = 0;
        UpdatePushNight();

        if (NApplication.sm_Instance != null)
        {
            NApplication.sm_Instance.PushOption();
        }

        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PushOption(NConfigManager.pushNight));
    }

    /// <summary>
    /// Crystal and dagger push values are stored and applied locally through NApplication only;
    /// unlike day and night, they are written even when unchanged and are not sent through the
    /// session.
    /// </summary>
    public void OnClick_PushCrystalOn()
    {
        NConfigManager.pushCrystal = 1;
        UpdatePushCrystal();

        if (NApplication.sm_Instance != null)
        {
            NApplication.sm_Instance.PushOption();
        }
    }

    public void OnClick_PushCrystalOff()
    {
        NConfigManager.pushCrystal = 0;
        UpdatePushCrystal();

        if (NApplication.sm_Instance != null)
        {
            NApplication.sm_Instance.PushOption();
        }
    }

    public void OnClick_PushDaggerOn()
    {
        NConfigManager.pushdagger = 1;
        UpdatePushDagger();

        if (NApplication.sm_Instance != null)
        {
            NApplication.sm_Instance.PushOption();
        }
    }

    public void OnClick_PushDaggerOff()
    {
        NConfigManager.pushdagger = 0;
        UpdatePushDagger();

        if (NApplication.sm_Instance != null)
        {
            NApplication.sm_Instance.PushOption();
        }
    }
    
    public void OnClick_PushAchieveOn()
    {
        NConfigManager.EnableAchieve = true;
        UpdateSkipAchieve();
    }

    public void OnClick_PushAchieveOff()
    {
        NConfigManager.EnableAchieve = false;
        UpdateSkipAchieve();
    }

    public void OnClick_PushCombineOn()
    {
        NConfigManager.EnableCombine = true;
        UpdateSkipCombine();
    }

    public void OnClick_PushCombineOff()
    {
        NConfigManager.EnableCombine = false;
        UpdateSkipCombine();
    }

    public void OnClick_SkipCamera()
    {
        NConfigManager.SkillFocusCamera = !NConfigManager.SkillFocusCamera;
        UpdateSkipCamera();
    }

    public void OnClick_SimpleRewardOn()
    {
        NConfigManager.SimpleReward = true;
        UpdateSimpleReward();
    }

    public void OnClick_SimpleRewardOff()
    {
        NConfigManager.SimpleReward = false;
        UpdateSimpleReward();
    }

    /// <summary>
    /// A platform already logged in or linked only gets a notice; otherwise sign-in starts, with
    /// the extra true argument passed everywhere except at the title stage.
    /// </summary>
    public void OnClick_GameCenterLink()
    {
        if (NPlatformLoginManager.sm_Instance != null)
        {
            if (NPlatformLoginManager.IsLoginAtPlatformCode(PlatformCode.IOS) || NPlatformLoginManager.IsLinkedAtPlatformCode(PlatformCode.IOS))
            {
                NNotice.OpenNotice(NUtil.Localize("Label_Login_Already_Linked"));
            }
            else
            {
                if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Title)
                {
                    NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.IOS);
                }
                else
                {
                    NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.IOS, true);
                }                
            }
        }
    }

    public void OnClick_GoogleLink()
    {
        if (NPlatformLoginManager.sm_Instance != null)
        {
            if (NPlatformLoginManager.IsLoginAtPlatformCode(PlatformCode.AOS) || NPlatformLoginManager.IsLinkedAtPlatformCode(PlatformCode.AOS))
            {
                NNotice.OpenNotice(NUtil.Localize("Label_Login_Already_Linked"));
            }
            else
            {
                if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Title)
                {
                    NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.AOS);
                }
                else
                {
                    NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.AOS, true);
                }
            }
        }
    }

    public void OnClick_FaceBookLink()
    {
        if (NPlatformLoginManager.sm_Instance != null)
        {
            if (NPlatformLoginManager.IsLoginAtPlatformCode(PlatformCode.FaceBook) || NPlatformLoginManager.IsLinkedAtPlatformCode(PlatformCode.FaceBook))
            {
                NNotice.OpenNotice(NUtil.Localize("Label_Login_Already_Linked"));
            }
            else
            {
                if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Title)
                {
                    NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.FaceBook);
                }
                else
                {
                    NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.FaceBook, true);
                }
            }
        }
    }

    /// <summary>
    /// Checks the expensive effects first: if SSAO or depth of field is on and NShaderConstants
    /// reports the device cannot run them, both are turned off and an error box opens. The toggles
    /// are then redrawn and the result is applied to the main camera.
    /// </summary>
    public void UpdateGraphicOption()
    {
        //체크하기
        if (NConfigManager.OnSSAO || NConfigManager.OnDof)
        {
            if (!NShaderConstants.IsEnable())
            {
                NConfigManager.OnSSAO = false;
                NConfigManager.OnDof = false;
                string title = NUtil.Localize("Label_Common_Notify");
                string desc = NUtil.Localize("Message_Option_Need_DeviceErr");

                NOkMessageBox.OpenMessageBox(title, desc, null, string.Empty);
            }
        }

        if (m_FXAAToggle != null)
        {
            m_FXAAToggle.value = NConfigManager.OnFXAA;
        }
        if (m_DOFToggleOn != null)
        {
            m_DOFToggleOn.value = NConfigManager.OnDof;
        }
        if (m_DOFToggleOff != null)
        {
            m_DOFToggleOff.value = !NConfigManager.OnDof;
        }
        if (m_SSAOToggleOn != null)
        {
            m_SSAOToggleOn.value = NConfigManager.OnSSAO;
        }
        if (m_SSAOToggleOff != null)
        {
            m_SSAOToggleOff.value = !NConfigManager.OnSSAO;
        }
        if (m_ColorCollectToggle != null)
        {
            m_ColorCollectToggle.value = NConfigManager.OnColorCollect;
        }
        if (m_SunShineToggle != null)
        {
            m_SunShineToggle.value = NConfigManager.OnSunshine;
        }
        if (m_CloudShadowToggle != null)
        {
            m_CloudShadowToggle.value = NConfigManager.OnCloudShadow;
        }

        NMainCamera mainCameraSystem = NUtil.GetMainCameraSystem();
        if (mainCameraSystem != null)
        {
            mainCameraSystem.ApplyGraphicOption();
        }
    }

    public void OnPushValueChange(int push)
    {
    }

    /// <summary>
    /// Defers the relabelling to the end of the current frame so it runs after the rest of that
    /// frame's work.
    /// </summary>
    public void ChangeLanguage()
    {
        StartCoroutine(UpdateLoginButtonLanguage());
    }

    private IEnumerator UpdateLoginButtonLanguage()
    {
        yield return new WaitForEndOfFrame();
        UpdatePlatformLoginButtons();
    }
}
