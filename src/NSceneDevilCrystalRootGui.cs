/*
 * Root GUI of the devil-crystal scene. On Start it finds the owning card from the session's
 * selected card, filters the item inventory to devil items and calls UpdateGui. UpdateGui shows
 * the card's equipped crystal, refreshes the inventory and toggles the empty placeholder.
 * StartPresent hides the rest of the GUI while an equip or unequip effect plays, then restores it,
 * posts a notice and runs SetEquipmentEffect, which keeps one looping effect on the equipped-item
 * view active only while a crystal is equipped. NDevilCrystalManager reads the result prefab from
 * here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NSceneDevilCrystalRootGui : NSceneRootGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; NDevilCrystalManager reads m_DevilCrystalResultPrefab
    /// through it.
    /// </summary>
    public static NSceneDevilCrystalRootGui sm_Instance = null;
    public NPanelItemInvenGui       m_ItemInvenGui = null;
    public GameObject               m_NoneCrystalObj = null;
    public GameObject               m_BtnContractObj = null;
    public NUpdateSkillInfo         m_DevilCrystalSkillInfo = null;

    [HideInInspector]
    public GameSort.FilterType[]    DevilFilter = new GameSort.FilterType[] { GameSort.FilterType.Devil };

    public GameObject               m_DevilCrystalContractPrefab = null;
    public GameObject               m_DevilCrystalResultPrefab = null;

    private NCardInstance           m_OwnerCardInst = null;
    protected NItemInstance         m_ItemInst = null;

    public NUpdateItemInfo          m_EquipItemInfo;
    public UIWidget                 m_ScrollWidget;

    /// <summary>
    /// Indexed by EffectType: 0 is the loop effect, 1 equip and 2 unequip. A missing or empty entry
    /// skips that effect.
    /// </summary>
    public string[]                 m_EffectPaths;
    /// <summary>
    /// Holding the instance means the loop effect is created at most once and only toggled after
    /// that.
    /// </summary>
    protected GameObject            m_LoopEffectInstance;

    public GameObject[]             m_PresentHide;

    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        if ( m_DevilCrystalSkillInfo != null )
        {
            m_DevilCrystalSkillInfo.InitSkillInfo();
        }

        if ( NSession.sm_Session != null )
        {
            // The owner card is resolved once here. UpdateGui and SetEquipmentEffect read its
            // equipped crystal again on every call instead of caching it.
            m_OwnerCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst( NSession.sm_Session.SelectCardGuid );
        }

        if(m_ScrollWidget)
        {
            m_ScrollWidget.SetAnchor(null);
        }

        if ( m_ItemInvenGui != null )
        {
            m_ItemInvenGui.SetFilter( DevilFilter );
        }

        UpdateGui();

        StartCoroutine(SetEquipmentEffect());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public void ChangeToPrep()
    { 
        if ( NDevilCrystalManager.sm_Instance != null )
        {
            NDevilCrystalManager.sm_Instance.ChangeToPrep();
        }
    }

    public void UpdateGui()
    {
        NItemInstance equipItem = null;
        if ( m_OwnerCardInst != null )
        {
            equipItem = m_OwnerCardInst.GetEquipItem( NItemType.DevilCrystal );
        }
        if(m_EquipItemInfo)
        {
            m_EquipItemInfo.Item_Inst = equipItem;
        }

        if ( m_ItemInvenGui != null )
        { 
            m_ItemInvenGui.UpdateItemInven();
        }

        if ( m_NoneCrystalObj != null )
        {
            // The placeholder is visible only when no crystal is equipped, which includes the case
            // where no owner card was found.
            m_NoneCrystalObj.SetActive( equipItem == null );
        }
    }

    enum EffectType
    {
        Loop = 0,
        Equip = 1,
        UnEquip = 2
    }

    /// <summary>
    /// Toggles m_PresentHide and every sibling under this GUI's parent, skipping this object
    /// itself. The price dialog is forced active in both directions, and the notice is closed only
    /// when hiding.
    /// </summary>
    void HideGui(bool isHide)
    {
        if(m_PresentHide != null)
        {
            foreach (GameObject gui in m_PresentHide)
            {
                if(gui == null)
                {
                    continue;
                }
                gui.SetActive(!isHide);
            }
        }

        if( transform.parent != null )
        {
            Transform parent = transform.parent;
            int i, count = parent.childCount;
            for(i = 0; i < count; ++i)
            {
                Transform bg = parent.GetChild(i);

                if(bg == null || bg == transform)
                {
                    continue;
                }

                bg.gameObject.SetActive(!isHide);
            }
        }

        if ( NYSPriceDlg.sm_NYSPriceDlg != null )
        {
            NYSPriceDlg.sm_NYSPriceDlg.SetActive( true );
        }

        if ( NNotice.sm_Instance != null && isHide == true )
        {
            NNotice.sm_Instance.OnNotify_Close();
        }
    }

    public void StartPresent(bool equip)
    {
        // Equip waits 1.5 and unequip waits 1. For example, equip at a timeScale of 1 gives 1.5 s
        // of effect, then the GUI returns and the notice follows 0.5 s later.
        float fWait = equip? 1.5f : 1f;
        StartCoroutine( PresentCo( fWait, equip ) );
    }

    IEnumerator PresentCo( float fWait, bool equip )
    {
        HideGui( true );

        GameObject prefab = null;
        // Equip uses effect index 1 and unequip uses index 2.
        int index = equip ? (int)EffectType.Equip : (int)EffectType.UnEquip;
        if(AssetLoader.sm_Instance != null && m_EffectPaths != null
              && index < m_EffectPaths.Length && !string.IsNullOrEmpty( m_EffectPaths[ index ] ) )
        {
            // The load runs as a coroutine on AssetLoader and is awaited; its callback fills
            // prefab, which stays null if nothing loads.
            yield return AssetLoader.sm_Instance.StartCoroutine(
                AssetLoader.sm_Instance.Load_Asset<GameObject>( m_EffectPaths[ index ], (r) => { prefab = r; }, false, false, GameLoad.CachingType.Mortality_LoadStep ) );
        }
        if ( prefab != null )
        {
            GameObject go = GameObject.Instantiate( prefab );
            if ( go != null )
            {
                if ( m_EquipItemInfo != null ) { 
                    // Parenting to the equipped-item view and copying its layer ties the effect to
                    // that view. The local transform is then reset so the effect sits at the
                    // view's origin.
                    go.transform.parent = m_EquipItemInfo.transform;
                    go.layer = m_EquipItemInfo.gameObject.layer;
                }
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                go.SetActive( true );
            }
        }

        UpdateGui();//Label & Button Visibillity
        if(fWait > 0f)
        {    
            yield return new WaitForSeconds( ( fWait ) * Time.timeScale );
        }
        HideGui( false );

        yield return new WaitForSeconds( 0.5f * Time.timeScale );
        // The localized key depends on the mode, and an empty localization result posts no notice.
        string label_tag = equip ? "Label_DevilContractSuccess" : "Label_DevilContractCancleSuccess";
        string notice_message = NUtil.Localize( label_tag );
        if ( !string.IsNullOrEmpty( notice_message ) )
        {
            NNotice.OpenNotice( notice_message );
        }

        // Run after each present so the loop effect is created on the first equip or turned off
        // after an unequip.
        StartCoroutine(SetEquipmentEffect());
    }

    IEnumerator SetEquipmentEffect()
    {
        NItemInstance equip_item = null;
        if (m_OwnerCardInst != null)
        {
            equip_item = m_OwnerCardInst.GetEquipItem(NItemType.DevilCrystal);
        }

        // Loads and instantiates only while a crystal is equipped and no loop effect exists yet.
        if( equip_item != null && m_LoopEffectInstance == null )
        {
            GameObject prefab = null;
            int index = (int)EffectType.Loop;
            if(AssetLoader.sm_Instance != null && m_EffectPaths != null
                  && index < m_EffectPaths.Length && !string.IsNullOrEmpty( m_EffectPaths[ index ] ) )
            {
                yield return AssetLoader.sm_Instance.StartCoroutine(
                    AssetLoader.sm_Instance.Load_Asset<GameObject>( m_EffectPaths[ index ], (r) => { prefab = r; }, false, false, GameLoad.CachingType.Mortality_LoadStep ) );
            }
            if ( prefab != null )
            {
                m_LoopEffectInstance = GameObject.Instantiate( prefab );
                if ( m_LoopEffectInstance != null )
                {
                    if ( m_EquipItemInfo != null ) { 
                        m_LoopEffectInstance.transform.parent = m_EquipItemInfo.transform;
                        m_LoopEffectInstance.layer = m_EquipItemInfo.gameObject.layer;
                    }
                    m_LoopEffectInstance.transform.localPosition = Vector3.zero;
                    m_LoopEffectInstance.transform.localRotation = Quaternion.identity;
                    m_LoopEffectInstance.transform.localScale = Vector3.one;
                }
            }
        }

        if ( m_LoopEffectInstance != null )
        {
            // Active exactly when the owner card has a crystal equipped.
            m_LoopEffectInstance.SetActive( !( equip_item == null ) );
        }
    }

    public void OnClick_GoToShop()
    {
        if(NShopInven.sm_Instance != null)
        {
            // The target shop page is stored on the shop inventory before the scene change is
            // requested.
            NShopInven.sm_Instance.TrySummonShopPage = NShopPage.ShopPage_DevilLottery;
        }
        if( NManagerBase.sm_BaseInstance != null)
        {
            NManagerBase.sm_BaseInstance.ChangeSceneNotify( NSceneStage.SceneStage_SummonShop );
        }
    }

}
