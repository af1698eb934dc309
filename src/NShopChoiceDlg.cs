/*
 * A pop-up that lets the player choose between the regular shop and the summon shop, then hands
 * off to a scene load. OpenShopChoice closes any open instance, pushes the dialog prefab through
 * the manager and stores the new component in the static sm_Instance. Start then turns on the
 * summon-shop marker when NShopInven reports a free summon is ready. Each button sets the
 * session's target stage, asks the manager to load it and closes the dialog.
 */
using UnityEngine;

public class NShopChoiceDlg : NGuiBase
{
    public GameObject m_CommomShopNew;
    public GameObject m_SummonShopNew;

    /// <summary>
    /// Both markers start hidden so that only Start's free-summon check can turn one on; nothing in
    /// this class turns the common-shop marker back on.
    /// </summary>
    public void Awake()
    {
        if (m_CommomShopNew != null)
        {
            m_CommomShopNew.SetActive(false);
        }

        if (m_SummonShopNew != null)
        {
            m_SummonShopNew.SetActive(false);
        }
    }

    public static NShopChoiceDlg sm_Instance = null;

    public static void OpenShopChoice()
    {
        // Closing the open instance first keeps one choice dialog on screen and leaves sm_Instance
        // pointing at the newest one.
        if ( sm_Instance != null )
        {
            sm_Instance.OnClick_Close();
        }

        GameObject goPanel = NManagerBase.sm_BaseInstance.PushDialog(
            "bundle/gui/shop/NShopChoiceDlg.prefab", GameLoad.CachingType.Mortality_LoadStep );
        if (goPanel != null)
        {
            sm_Instance = goPanel.GetComponent<NShopChoiceDlg>();
        }

        if ( sm_Instance != null )
        {
            sm_Instance.UpdateGui();
        }
    }

    protected override void Start()
    {
        base.Start();

        // The marker stays hidden when the shop inventory singleton does not exist yet.
        if (NShopInven.sm_Instance != null)
        {
            if (NShopInven.sm_Instance.IsFreeSummonProduct() == true)
            {
                if (m_SummonShopNew != null)
                    m_SummonShopNew.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateGui()
    {

    }

    public void OnClick_CommonShop()
    {
        // The stage is set and loaded only when both the session and the manager exist; the dialog
        // closes in either case.
        if ( NSession.sm_Session && NManagerBase.sm_BaseInstance )
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
        }

        OnClick_Close();
    }

    public void OnClick_SummonShop()
    {
        if (NSession.sm_Session && NManagerBase.sm_BaseInstance)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SummonShop;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
        }

        OnClick_Close();
    }
}
