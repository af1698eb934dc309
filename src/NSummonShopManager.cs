/*
 * Runs the summon shop scene. Start records the scene on the session's stage stack, then either
 * requests shop info or refreshes the shop GUI. It also reopens a pending serial purchase dialog,
 * resets the time scale and triggers queued popups. While no dialog is open, Update plays a random
 * intro voice clip at random intervals. ChangePreStage returns to the stage popped from the stack,
 * and ChangeToLottery moves to the lottery stage.
 */
using UnityEngine;

public class NSummonShopManager : NManagerBase
{
    public static NSummonShopManager sm_Instance = null;

    // 구매창 추가
    public GameObject m_PurchaseGuiPreFab;
    public GameObject m_ItemLotteryDirectDlg;

    public AudioClip[] m_IntroVoiceList = null;

    /// <summary>
    /// Seconds until the next intro voice. It counts down only while no dialog is open.
    /// </summary>
    protected float m_IntroVoiceTime = 0.0f;


    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        if (NSession.sm_Session)
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_SummonShop;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

        // Dirty shop data is fetched from the server first. Otherwise the existing data is redrawn
        // at once.
        if (NShopInven.sm_Instance.DirtyFlag)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopInfo());
        }
        else if (NSceneSummonShopRootGui.m_Instance != null)
            NSceneSummonShopRootGui.m_Instance.UpdateSceneShopRootGui();

        // A product tried during a serial purchase reopens its purchase dialog here. The pending
        // product, dummy data and session action are then cleared, so this happens only once.
        if (NShopInven.sm_Instance.m_TryShopProductInst != null && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_SerialPurchase)
        {
            GameObject go = sm_Instance.PushDialog(m_PurchaseGuiPreFab);
            if (go != null)
            {
                NPanelProductPurchaseGui productPurchaseDlgGui = go.GetComponent<NPanelProductPurchaseGui>();
                if (productPurchaseDlgGui != null)
                {
                    productPurchaseDlgGui.InitProductPurchaseGui(NShopInven.sm_Instance.m_TryShopProductInst, true);
                }
            }

            NShopInven.sm_Instance.ClearDummy();
            NShopInven.sm_Instance.m_TryShopProductInst = null;
            NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
        }

        NSession.TimeScale = 1.0f;

        if (NPopupManager.sm_Instance != null)
        {
            NPopupManager.sm_Instance.PushPopup();
        }

        NShopPackageInven.sm_Instance.ProcessPopup(NPackageDlg.PackageType.StrongestHero1st);

        // The first voice comes after 0.5 to 2 seconds.
        m_IntroVoiceTime = Random.Range(0.5f, 2);

        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.Account1stDone(NAccount1st.SummonShop);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if (!ExistDialogGui())
        {
            m_IntroVoiceTime -= Time.deltaTime;
            if (m_IntroVoiceTime <= 0.0f)
            {
                // Later voices are spaced 7 to 20 seconds apart.
                m_IntroVoiceTime = Random.Range(7f, 20f);
                PlayIntroVoice();
            }
        }
    }

    public void PlayIntroVoice()
    {
        // The integer Random.Range excludes its upper bound, so a non-empty array always gives a
        // valid index.
        AudioClip introVoice = m_IntroVoiceList[Random.Range(0, m_IntroVoiceList.Length)];
        if (introVoice != null)
            if (NAudioManager.sm_Instance != null)
            {
                NAudioManager.sm_Instance.Play(introVoice, Vector3.zero, "bakara_voice");
            }
    }

    public void ChangePreStage()
    {
        // Returns while a screen fade is present, so a repeated call during a transition does not
        // pop another stage.
        if (IsScreenFadePresent())
            return;

        NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        LoadToSceneStage();
    }

    // 씬 전환
    public void ChangeToLottery()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lottery;
        LoadToSceneStage();
    }

    public void OnProcess_ShopInfo()
    {

    }
}
