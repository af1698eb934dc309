/*
 * Scene manager for the shop. On start it registers the shop stage with the session, then
 * refetches shop data or redraws it from cache. It also reopens a pending serial purchase, runs
 * package pop-ups, refreshes billing product details when the Android billing client is connected,
 * and marks the shop first-visit step done. ChangePreStage and ChangeToLottery leave the shop by
 * setting the session's target stage and calling LoadToSceneStage.
 */
using UnityEngine;

public class NShopManager : NManagerBase
{
    static public NShopManager sm_Instance = null;

    public GameObject m_PurchaseGuiPreFab;
    public GameObject m_ItemLotteryDirectDlg;

    protected override void Awake()
    {
        base.Awake();

        sm_Instance                             = this;
    }

    protected override void Start ()
    {
        base.Start();
        
        if( NSession.sm_Session )
        {
            NSession.sm_Session.CurrentStage    = NSceneStage.SceneStage_Shop;
            // Pushing the shop stage is what lets ChangePreStage pop back to the previous stage
            // later.
            NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
        }

        // Dirty data is fetched by the session coroutine; otherwise the root GUI is redrawn
        // directly from cached data.
        if ( NShopInven.sm_Instance.DirtyFlag )
        {
            NShopInven.sm_Instance.DirtyDay = false;
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopInfo());
        }
        else
        {
            NSceneShopRootGui.m_Instance.UpdateSceneShopRootGui();
        }

        if ( NShopInven.sm_Instance.m_TryShopProductInst != null && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_SerialPurchase )
        {
            GameObject goPurchase           = sm_Instance.PushDialog( m_PurchaseGuiPreFab );
            if( goPurchase != null )
            {
                NPanelProductPurchaseGui ppg = goPurchase.GetComponent<NPanelProductPurchaseGui>();
                if( ppg != null )
                {
                    ppg.InitProductPurchaseGui( NShopInven.sm_Instance.m_TryShopProductInst, true );
                }
            }

            // Clearing the pending product and resetting the session action keeps the purchase
            // dialog from reopening on the next shop visit.
            NShopInven.sm_Instance.ClearDummy();
            NShopInven.sm_Instance.m_TryShopProductInst = null;

            NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
        }

        if (NShopPackageInven.sm_Instance != null)
        {
            NShopPackageInven.sm_Instance.ProcessPopup(NPackageDlg.PackageType.Hero);
            NShopPackageInven.sm_Instance.ProcessPopup(NPackageDlg.PackageType.Limit);
        }

        if (AndroidInAppPurchaseManager.Client != null && AndroidInAppPurchaseManager.Client.IsConnected)
        {
            NInAppBillingManager.RetrieveProducDetails();
        }

        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.Account1stDone(NAccount1st.Shop);
        }

        return;
    }

    protected override void OnDestroy ()
    {
        base.OnDestroy();

        sm_Instance                             = null;
    }

    public void ChangePreStage()
    {
        // No stage change is started while a screen fade is present.
        if( IsScreenFadePresent() == true )
        {
            return;
        }

        NSession.sm_Session.ToSceneStage        = NSession.sm_Session.PopSceneStage();
        // A return to the game stage is redirected to lobby loading, with the lobby as the sub
        // stage.
        if( NSession.sm_Session.ToSceneStage == NSceneStage.SceneStage_Game )
        {
            NSession.sm_Session.ToSceneStage    = NSceneStage.SceneStage_LobbyLoading;
            NSession.sm_Session.ToSubSceneStage = NSceneStage.SceneStage_Lobby;
        }

        LoadToSceneStage();
    }

    public void ChangeToLottery()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lottery;
        
        LoadToSceneStage();
    }
}
