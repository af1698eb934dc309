/*
 * Runs the devil-crystal scene. On Start it pushes its stage onto the session stack, builds the
 * player from the selected card, shows any pending crystal info dialog, moves the camera and runs
 * the tutorial and package popups. A contract starts at AskContract, which stores the item in
 * m_TryContractItem. CheckContract, TryContractPopup and TryContract then follow as dialog
 * callbacks named by string, and each one rechecks that item and m_CardInstance before the session
 * coroutine sends the request. Cancelling follows AskUnContract then TryUnContract, and
 * OnProcess_DevilItemContract opens the result dialog.
 */
using UnityEngine;
using System.Collections;

public class NDevilCrystalManager : NManagerBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the contract and result GUIs reach this manager
    /// through it.
    /// </summary>
    public static NDevilCrystalManager sm_Instance = null;

    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        if ( NSession.sm_Session )
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_DevilCrystal;
            NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
        }

        UpdatePlayer();

        if ( m_MainCamera != null && m_CamPosObj != null && m_CamTarPosObj != null )
        {
            m_MainCamera.SetCameraMove( m_CamPosObj.transform.position, m_CamTarPosObj.transform.position, false, 0f );
        }

        if ( NUserInstance.sm_Instance != null )
        {
            NUserInstance.sm_Instance.ProcessTutorial();
        }

        if ( NShopPackageInven.sm_Instance != null )
        {
            NShopPackageInven.sm_Instance.ProcessPopup( NPackageDlg.PackageType.Jewel );
        }
    }

    protected override void OnDestroy()
    {
        if ( NItemInven.sm_Instance != null )
        {
            NItemInven.sm_Instance.ClearNewDevilItem();
        }
        base.OnDestroy();

        sm_Instance = null;
    }

    public void UpdatePlayer()
    {
        if ( NSession.sm_Session )
        {
            NCardInstance cardInst = null;
            if(NSession.sm_Session != null)
            {
                // UpdateSceneDetail starts only when the selected card guid resolves.
                // m_CardInstance is assigned nowhere else, so without a card it stays null and
                // every contract step returns early.
                cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
            }
            if ( cardInst != null )
                StartCoroutine(UpdateSceneDetail(cardInst));

            // A crystal instance left in the session is shown once in an item info dialog and then
            // cleared, so it is not shown again later.
            if(NSession.sm_Session.DevilcrystalInst != null)
            {                
                GameObject obj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelItemInfoDlgGuiPrefab.prefab",
                    GameLoad.CachingType.Mortality_LoadStep);

                if(obj != null)
                {
                    NPanelItemInfoDlgGui info = obj.GetComponent<NPanelItemInfoDlgGui>();
                    if( info != null)
                        StartCoroutine(info.UpdatePanelItemInfoDlgCo(NSession.sm_Session.DevilcrystalInst));
                }
                NSession.sm_Session.DevilcrystalInst = null;
            }
        }
    }

    public IEnumerator UpdateSceneDetail(NCardInstance cardInst)
    {
        // The card is stored before the player checks, so the contract flow has its target even
        // when no player object is assigned.
        m_CardInstance = cardInst;
        if ( m_CardInstance == null )
        {
            Debug.Log("UpdateSceneDetail::CardInstance is null");
            yield break;
        }

        if ( m_Player != null )
        {
            m_Player.BuildPlayer( m_CardInstance );
            m_Player.m_Ability.Hp = m_Player.m_Ability.GetTotalLifeMax( null );
            m_Player.m_Ability.Mana = m_Player.m_Ability.GetTotalManaMax( null );
        }

        // 애니메이션 기본 세팅
        if ( m_Player.m_Ai != null )
        { 
            m_Player.m_Ai.AniState_Stand( (byte)CharacterControl.AniType.typeStartIdle );
            m_Player.m_Ai.PlayAniState( "idlestand", CharacterControl.StateSection.STAY, 0f );
        }
    }

    public void ChangeToPresent()
    {
        if ( IsScreenFadePresent() )
        {
            return;
        }

        if ( NSession.sm_Session != null )
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_DevilCrystalPresent;
        }
        LoadToSceneStage();
    }

    public void ChangeToLobby()
    {
        if ( NSession.sm_Session != null )
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
        }
        LoadToSceneStage();
    }

    public void ChangeToPrep()
    {
        if ( IsScreenFadePresent() )
        {
            return;
        }

        if ( NSession.sm_Session != null )
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }
        LoadToSceneStage();
    }

    public void ChangeToDevilCrystalEnhance()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_DevilCrystalEnhance;
        LoadToSceneStage();
    }

    public void ChangeToSkillEnhance()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SkillEnhance;
        LoadToSceneStage();
    }

    public void AskContract( NItemInstance itemInst )
    {
        // The item is kept in a field because the later steps are invoked by name from dialogs and
        // take no arguments.
        m_TryContractItem = itemInst;
        CheckContract();
    }

    private void CheckContract()
    {
        if ( m_TryContractItem == null || m_TryContractItem.ItemData == null || m_CardInstance == null )
        {
            return;
        }

        // If the card already has a devil crystal equipped, a yes/no box warns about a double
        // contract and is given TryContractPopup as its delegate. With nothing equipped, the price
        // popup opens at once.
        NItemInstance equipItem = m_CardInstance.FindEquipItemByItemType( NItemType.DevilCrystal, 0 );
        if ( equipItem != null )
        {
            NMessageBoxYesNo.OpenMessageBoxYesNo( NUtil.Localize( "Message_DevilJewel_DoubleContractErr" ), new NEventDelegate( this, "TryContractPopup" ), null );
            return;
        }

        TryContractPopup();
    }

    public void TryContractPopup()
    {
        if ( m_TryContractItem == null || m_TryContractItem.ItemData == null || m_CardInstance == null )
        {
            return;
        }

        // The price comes from the item's grade. TryContract repeats the same lookup, so the shown
        // price and the checked price agree while the grade is unchanged.
        int price = NDataManager.GetPriceDevilContract( m_TryContractItem.GetItemGrade() );
        string message = string.Format( NUtil.Localize( "Format_DevilCrystal_Contract" ), m_TryContractItem.GetItemName(), price );
        NYSPriceDlg.OpenNYSPriceDlg( NUtil.Localize( "Label_Common_Notify" ), message, string.Empty, WealthType.Gold, price, this, "TryContract" );
    }

    public void TryContract()
    {
        if ( m_TryContractItem == null || m_TryContractItem.ItemData == null || m_CardInstance == null )
        {
            return;
        }

        int price = NDataManager.GetPriceDevilContract( m_TryContractItem.GetItemGrade() );
        // When gold is short, a ruby-to-gold exchange dialog opens with TryContract as its
        // callback, and m_TryContractItem is still held so the same item can be tried again.
        if ( NUserInstance.CheckWealthBalance( WealthType.Gold, price ) == false )
        {
            NExchangeWealthDlg.OpenMessageBox( WealthType.Ruby, WealthType.Gold, ( uint )price, this, "TryContract" );
            return;
        }

        NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_DevilItemContract( m_CardInstance.m_CardGuid, m_TryContractItem.m_ItemGuid ) );
        // Clearing the field once the request has started makes any later TryContract callback
        // return early instead of sending the same item again.
        m_TryContractItem = null;
    }

    public void AskUnContract( NItemInstance itemInst )
    {
        // Reuses m_TryContractItem for the item being cancelled, replacing any pending contract
        // target.
        m_TryContractItem = itemInst;

        if ( m_TryContractItem == null || m_TryContractItem.ItemData == null || m_CardInstance == null )
        {
            return;
        }

        int price = NDataManager.GetPriceDevilUnContract( m_TryContractItem.GetItemGrade() );
        string title = string.Empty;
        string text = string.Empty;
        // The diamond balance is checked before the confirmation opens, whereas the contract path
        // checks gold only after confirming. The text returned by the check becomes the message
        // box's first argument.
        if ( NUserInstance.CheckWealthBalance( WealthType.Diamond, price, out text, out title ) == false )
        {
            NOkMessageBox.OpenMessageBox( text, string.Format( NUtil.Localize( "Message_DevilJewel_NeedDiaErr" ), price ) );
            return;
        }

        string strPopup = string.Format( NUtil.Localize( "Message_DevilJewel_EqClearChk" ), m_TryContractItem.GetItemName(), price );
        NYSPriceDlg.OpenNYSPriceDlg( NUtil.Localize( "Message_DevilJewel_EqClearChk_Name" ), strPopup, string.Empty, WealthType.Diamond, price, this, "TryUnContract" );
    }

    public void TryUnContract()
    {
        if ( m_CardInstance == null )
        {
            return;
        }

        // The stored item is not consulted here. The cancel request targets whatever crystal the
        // card has equipped, and an error box is shown when nothing is equipped.
        NItemInstance equipItem = m_CardInstance.FindEquipItemByItemType( NItemType.DevilCrystal, 0 );
        if ( equipItem == null )
        {
            NOkMessageBox.OpenMessageBox( NUtil.Localize( "Label_Common_Notify" ), NUtil.Localize( "Message_DevilJewel_EqClearChkErr" ) );
            return;
        }

        NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_DevilContractCancle( m_CardInstance.m_CardGuid ) );
    }


    public void OnProcess_DevilItemContract( NItemInstance itemInst )
    {
        if ( itemInst == null )
        {
            return;
        }

        // The result dialog appears only when the root GUI and its result prefab both exist;
        // assigning ItemInst then triggers the dialog's refresh.
        if ( NSceneDevilCrystalRootGui.sm_Instance != null && NSceneDevilCrystalRootGui.sm_Instance.m_DevilCrystalResultPrefab != null )
        {
            GameObject resultObj = PushDialog( NSceneDevilCrystalRootGui.sm_Instance.m_DevilCrystalResultPrefab );
            if ( resultObj != null )
            {
                NDevilCrystalResultGui resultGui = resultObj.GetComponent<NDevilCrystalResultGui>();
                if ( resultGui != null )
                {
                    resultGui.ItemInst = itemInst;
                }
            }
        }
    }

    public NItemInstance TryContractItem
    {
        get { return m_TryContractItem; }
        set { m_TryContractItem = value; }
    }

    public NPlayer                      m_Player = null;
    private NCardInstance                   m_CardInstance = null;
    private NItemInstance                   m_TryContractItem = null;
    /// <summary>
    /// Camera start and target objects, used once in Start for a camera move called with a duration
    /// of 0f.
    /// </summary>
    public NMainCamera                  m_MainCamera = null;
    public GameObject                   m_CamPosObj = null;
    public GameObject                   m_CamTarPosObj = null;
    public GameObject                   m_DevilCrystalAttachObj = null;
}
