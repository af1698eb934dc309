/*
 * Drives the hero management screen, which switches between a deck mode (the deck panels and a
 * sliding hero list) and a detail mode for one selected card. SetHeroDetailMode is the central
 * switch. It relabels the screen, swaps the test and forum buttons, fades the deck widgets, opens
 * or closes the hero list through its toggle, and then either starts model loading for the card or
 * tears the detail view down through BuildDetailGui. The detail panels (info, menu, ability and
 * item frame) are created from prefabs under parent objects and tracked in the m_Cur fields. Each
 * opener closes the old instance first, and most new panels are created at the end of the frame by
 * a coroutine. Each step finds the selected card again by looking up the session's SelectCardGuid
 * in the troop inventory.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Overrides the base root GUI's mode, deck-edit, lock and update hooks. It also owns the
/// prefab-spawned detail panels and the slide-in hero list.
/// </summary>
public class NSceneHeroV3RootGui : NSceneHeroRootGui
{
    // Spawned HeroObject============================================================================================

    [SerializeField] public TweenAlpha m_TwAlphaDeckAbility;
    [SerializeField] public TweenAlpha m_TwAlphaDeckEdit;
    [SerializeField] public NHeroDeckInfoGui m_HeroDeckInfoGui;
    [SerializeField] public UILabel m_txModeName;
    [SerializeField] public GameObject m_HeroDetailInfoGuiPrefab;       // 카드 정보창
    [SerializeField] public GameObject m_HeroDetailMenuGuiPrefab;       // 레벨업 진화
    [SerializeField] public GameObject m_HeroDetailAbilityGuiPrefab;    // 능력치
    [SerializeField] public GameObject m_HeroDetailItemFrameGuiPrefab;  // 아이템 프레임
    [SerializeField] public GameObject m_HeroDeckEditPrefab;            // 조합 편성창
    [SerializeField] public GameObject m_HeroDeckInvenGuiPrefab;        // 영웅 리스트 인벤
    [SerializeField] public GameObject m_HeroDetailInfoParent;          // 카드 정보창
    [SerializeField] public GameObject m_HeroDetailMenuParent;          // 레벨업 진화
    [SerializeField] public GameObject m_HeroDetailAbilityParent;       // 능력치
    [SerializeField] public GameObject m_HeroDeckInvenParent;           // 영웅 리스트 인벤
    [SerializeField] public UIToggle m_TgHeroInven;                     // 인벤 개폐
    [SerializeField] public GameObject m_wgtHeroInvenOn;                // 영웅 인벤이 열린 위치
    [SerializeField] public GameObject m_wgtHeroInvenOff;               // 영웅 인벤이 닫힌 위치
    /// <summary>
    /// Records whether the hero list is open or sliding toward open. ShowHeroInven returns early
    /// when asked for the state already recorded here, so this flag must agree with the list's real
    /// target position.
    /// </summary>
    protected bool m_OpenHeroInven;
    [SerializeField] public AudioClip m_OpenSound;
    [SerializeField] public AudioClip m_CloseSound;
    [SerializeField] public GameObject m_BattleTest;
    [SerializeField] public GameObject m_BattleTest_Detail;
    [SerializeField] public GameObject m_OpenForum;
    [SerializeField] public string m_LeaderDlgPath;
    [SerializeField] public NHeroDeckAbilityGui m_HeroDeckAbilityGui;
    private NHeroDetailInfoGui m_CurHeroDetailInfoGui;
    private NHeroDetailMenuGui m_CurHeroDetailMenuGui;
    private NUpdateAbilityInfo m_CurHeroDetailAbilityGui;
    private NHeroDetailItemFrameGui m_CurHeroDetailItemFrameGui;
    [SerializeField] public GameObject m_PanelTapMenu;
    /// <summary>
    /// Starts false so that the first ShowHeroInven call, made during setup, slides silently. That
    /// call sets it to true, so every later open or close plays its sound.
    /// </summary>
    protected bool m_bInvenSound;

    /// <summary>
    /// ShowHeroInven alternates the active state across this array. With the list closed, even
    /// indices are active and odd ones inactive. With it open, the pattern is reversed.
    /// </summary>
    [SerializeField] public GameObject[] m_SideArrow;               // 인벤확장 Arrow 좌 우

    protected NNotice m_saveNotice;
    protected GameObject m_uiCam;
    /// <summary>
    /// Set to true the first time detail mode is entered, and nothing in this class clears it. Once
    /// set, detail mode shows the hero list's select box.
    /// </summary>
    protected bool m_bSelect;

    //==============================================================================================================

    public NHeroDetailInfoGui CurHeroDetailInfoGui { get { return m_CurHeroDetailInfoGui; } }
    public NHeroDetailMenuGui CurHeroDetailMenuGui { get { return m_CurHeroDetailMenuGui; } }
    public NHeroDetailItemFrameGui CurHeroDetailItemFrameGui { get { return m_CurHeroDetailItemFrameGui; } }

    //==============================================================================================================

    protected override void Awake()
    {
        base.Awake();
        // Reset here, before Start queues the list setup, so that the setup slide makes no sound.
        m_bInvenSound = false;
    }

    protected override void Start()
    {
        base.Start();
        // The list setup runs as a coroutine so that it can wait for the end of the frame before
        // touching layout.
        StartCoroutine(InitHeroDeckInven());
    }

    IEnumerator InitHeroDeckInven()
    {
        // Everything below runs after the current frame has rendered. By then the parent's
        // anchored position for this frame has been computed and can be frozen.
        yield return new WaitForEndOfFrame();

        UIRect deckRect = m_HeroDeckInvenParent.GetComponent<UIRect>();
        if (null != deckRect)
            deckRect.SetAnchor((Transform)null);

        // The list starts at its open position. In Deck mode setting the toggle fires
        // OnChange_HeroInven, which slides the list open; in the other modes the toggle is already
        // off, so the list is marked open and slid closed here.
        if (true == m_TgHeroInven && true == m_HeroDeckInvenParent && true == NHeroManager.sm_Instance)
        {
            m_HeroDeckInvenParent.transform.localPosition = m_wgtHeroInvenOn.transform.localPosition;
            if (m_HeroDetailMode == NHeroDetailMode.Deck)
                m_TgHeroInven.value = true;
            else
            {
                m_TgHeroInven.value = false;
                // The flag is set to true first so the equality guard in ShowHeroInven does not
                // skip the close. This call also uses up the silent first slide.
                m_OpenHeroInven = true;
                ShowHeroInven(false);
            }
        }

        // The list GUI is spawned only when no NHeroDeckInvenGui instance exists yet, which keeps
        // a single shared list across roots.
        if (null != m_HeroDeckInvenGuiPrefab && null != m_HeroDeckInvenParent && null == NHeroDeckInvenGui.sm_Instance)
        {
            GameObject deckToolGui = NGuiBase.AddChild(m_HeroDeckInvenParent, m_HeroDeckInvenGuiPrefab, false);
            if (null != deckToolGui)
            {
                UIRect rect = deckToolGui.GetComponent<UIRect>();

                // The list is stretched top and bottom to the parent and resolved once, then its
                // anchors are released. It keeps that height, and the parent's slide carries it
                // along as a child.
                rect.topAnchor.target = m_HeroDeckInvenParent.transform;
                rect.bottomAnchor.target = m_HeroDeckInvenParent.transform;
                rect.ResetAnchors();
                rect.UpdateAnchors();
                rect.SetAnchor((Transform)null);

                NHeroDeckInvenGui heroInvenGui = deckToolGui.GetComponent<NHeroDeckInvenGui>();
                if (null != heroInvenGui)
                {
                    // Sets the default card sort with new cards first, and passes false to each
                    // exclusion setter so the list applies none of those filters.
                    heroInvenGui.SetPoupList(GameSort.SortTool.CardInvenDefault);
                    heroInvenGui.SetFirstNewTopSort(true);
                    heroInvenGui.SetExceptMasterCard(false);
                    heroInvenGui.SetExceptSendGuild(false);
                    heroInvenGui.SetExceptSendTraining(false);
                    heroInvenGui.SetExceptLockCard(false);
                    heroInvenGui.SetExceptionTroop(false);
                    heroInvenGui.SetGroupCheck(false);
                    heroInvenGui.SetExceptPeriod(false);
                    heroInvenGui.SetExceptLockCard(false);
                }
            }
        }
    }

    // Spawned HeroObject============================================================================================
    public override void OpenDeckEditdlg()                         // 조합 편성창 오픈
    {
        // Without the prefab or the hero manager, no dialog is pushed at all.
        if (null == m_HeroDeckEditPrefab || null == NHeroManager.sm_Instance)
            return;
        GameObject deckEditObj = NHeroManager.sm_Instance.PushDialog(m_HeroDeckEditPrefab);
        if (null == deckEditObj)
            return;
        NHeroDeckEditDlg deckEditGui = deckEditObj.GetComponent<NHeroDeckEditDlg>();
        if (null == deckEditGui)
            return;

        NCardInstance cardInst = null;
        if (null != NCardTroopInven.sm_Instance)
            cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

        // Falls back to Troop_Base when the manager is missing. The guard above makes that branch
        // unreachable here.
        TroopType troopType = TroopType.Troop_Base;
        if (null != NHeroManager.sm_Instance)
            troopType = NHeroManager.sm_Instance.GetTroopType();

        // The pushed dialog is initialised only when the selected guid resolves to a card.
        if (null != cardInst)
            deckEditGui.Init(troopType, cardInst);
    }

    // Spawned HeroObject============================================================================================
    public override void SetHeroDetailMode_Detail()
    {
        // Unlike SetHeroDetailMode, this forces detail mode even if it is already active. It does
        // not touch the lock display, the test and forum buttons or the deck-model fade.
        m_HeroDetailMode = NHeroDetailMode.Detail;
        if (null != m_txModeName)
        {
            // Stages not listed here leave the label text as it was.
            switch (NSession.sm_Session.CurrentStage)
            {
                case NSceneStage.SceneStage_Hero:
                    m_txModeName.text = NUtil.Localize("Label_Hero_Detail");
                    break;
                case NSceneStage.SceneStage_ChallengeDeck:
                    m_txModeName.text = NUtil.Localize("Label_Challenge_Detail");
                    break;
                case NSceneStage.SceneStage_RaidDeck:
                    m_txModeName.text = NUtil.Localize("Label_Raid_Detail");
                    break;
                case NSceneStage.SceneStage_SurvivalDeck:
                    m_txModeName.text = NUtil.Localize("Label_DeathTemple_Deatil");
                    break;
                case NSceneStage.SceneStage_RoadTrialDeck:
                    m_txModeName.text = NUtil.Localize("Label_RoadTrial_Deatil");
                    break;
            }
        }

        // The deck info panel is closed because detail mode hides it.
        if (null != m_HeroDeckInfoGui)
            m_HeroDeckInfoGui.OpneHeroDeckInfoGui(false);

        if (null != m_DetailModeCollider)
            m_DetailModeCollider.SetActive(true);

        ShowDeckAbility(false);
        ShowDeckEdit(false);
        // Clearing the toggle closes the hero list through its change callback.
        OpenHeroInven(false);

        // Closing first means the info, menu and item-frame panels for a previously shown card
        // never stay alongside the rebuilt ones.
        ClearHeroDetailGui();
        BuildDetailGui();

        if (null != NRtHeroManager.sm_RtInstance)
        {
            // The camera jumps straight to the detail position with no tween, then aims at the
            // detail target.
            NRtHeroManager.sm_RtInstance.m_MainCamera.transform.position = NRtHeroManager.sm_RtInstance.m_CamPosDetail.transform.position;
            NRtHeroManager.sm_RtInstance.m_MainCamera.SetCamTarget(NRtHeroManager.sm_RtInstance.m_CamTarDetail.transform);
            NRtHeroManager.sm_RtInstance.SetHeroDetailCamera(true);
        }
    }

    public override void SetHeroDetailMode(NHeroDetailMode openDetailMode, bool heroInven = true, bool twoToggle = false)
    {
        // A repeat request for the current mode only refreshes detail mode. A repeat Deck request
        // does nothing.
        if (m_HeroDetailMode == openDetailMode)
        {
            if (openDetailMode == NHeroDetailMode.Detail)
            {
                ClearHeroDetailGui();
                BuildDetailGui();

                if (null != NRtHeroManager.sm_RtInstance)
                {
                    // The mode here is Detail, so these calls turn the detail camera on and deck
                    // collision off.
                    NRtHeroManager.sm_RtInstance.SetHeroDetailCamera((m_HeroDetailMode == NHeroDetailMode.Detail) ? true : false);
                    NRtHeroManager.sm_RtInstance.SetHeroDeckCollision((m_HeroDetailMode == NHeroDetailMode.Detail) ? false : true);
                    // Plays the intro social animation on the detail player's AI, but only when
                    // the constants, the player and its AI all exist.
                    if (null != NConstants.sm_Instance && null != NRtHeroManager.sm_RtInstance.PlayerDetail && null != NRtHeroManager.sm_RtInstance.PlayerDetail.m_Ai)
                        NRtHeroManager.sm_RtInstance.PlayerDetail.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                }

                // If re-showing the select box reports true, the ability panel is closed.
                if (true == NHeroDeckInvenGui.sm_Instance && true == m_bSelect)
                {
                    if (NHeroDeckInvenGui.sm_Instance.ShowSelectBox(true))
                    {
                        if (null != m_CurHeroDetailAbilityGui)
                            m_CurHeroDetailAbilityGui.OnClick_Close();
                    }
                }
            }
            return;
        }

        NHeroDetailMode backMode = m_HeroDetailMode;
        m_HeroDetailMode = openDetailMode;

        // The default fade takes 0.4 seconds. When the session arrived with
        // SessionAction_HeroDetail, entering any mode other than Deck fades instantly and leaves
        // the action set. A later switch to Deck clears the action and uses the normal 0.4
        // seconds.
        float FadeTime = 0.4f;
        if (null != NSession.sm_Session && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_HeroDetail)
        {
            if (m_HeroDetailMode == NHeroDetailMode.Deck)
                NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
            else
            {
                FadeTime = 0.0f;
                backMode = NHeroDetailMode.Deck;
            }
        }

        // Entering deck mode closes any open item-info panel.
        if (m_HeroDetailMode == NHeroDetailMode.Deck)
        {
            if (NPanelItemInfoBaseGui.sm_Instance != null)
                NPanelItemInfoBaseGui.sm_Instance.OnClick_Close();
        }

        if (null != m_txModeName)
        {
            // The label picks the detail or manager text for the current stage. Stages not in the
            // switch keep the old text.
            if (m_HeroDetailMode == NHeroDetailMode.Detail)
            {
                switch (NSession.sm_Session.CurrentStage)
                {
                    case NSceneStage.SceneStage_Hero:
                        m_txModeName.text = NUtil.Localize("Label_Hero_Detail");
                        break;
                    case NSceneStage.SceneStage_ChallengeDeck:
                        m_txModeName.text = NUtil.Localize("Label_Challenge_Detail");
                        break;
                    case NSceneStage.SceneStage_RaidDeck:
                        m_txModeName.text = NUtil.Localize("Label_Raid_Detail");
                        break;
                    case NSceneStage.SceneStage_SurvivalDeck:
                        m_txModeName.text = NUtil.Localize("Label_DeathTemple_Deatil");
                        break;
                    case NSceneStage.SceneStage_RoadTrialDeck:
                        m_txModeName.text = NUtil.Localize("Label_RoadTrial_Deatil");
                        break;
                }
            }
            else
            {
                switch (NSession.sm_Session.CurrentStage)
                {
                    case NSceneStage.SceneStage_Hero:
                        m_txModeName.text = NUtil.Localize("Label_Hero_Manager");
                        break;
                    case NSceneStage.SceneStage_ChallengeDeck:
                        m_txModeName.text = NUtil.Localize("Label_Challenge_Manager");
                        break;
                    case NSceneStage.SceneStage_RaidDeck:
                        m_txModeName.text = NUtil.Localize("Label_Raid_Manager");
                        break;
                    case NSceneStage.SceneStage_SurvivalDeck:
                        m_txModeName.text = NUtil.Localize("Label_DeathTemple_Manager");
                        break;
                    case NSceneStage.SceneStage_RoadTrialDeck:
                        m_txModeName.text = NUtil.Localize("Label_RoadTrial_Manager");
                        break;
                }
            }
        }

        bool isCardKeepType = false;

        // isCardKeepType is true exactly when the new mode is Detail.
        if (m_HeroDetailMode == NHeroDetailMode.Detail) isCardKeepType = true;

        // Latches m_bSelect on the first entry into detail mode.
        if (false == m_bSelect && true == isCardKeepType)
            m_bSelect = true;

        // Refreshes the lock icon and the hero list. This override does not read the show
        // argument.
        HeroLock(isCardKeepType);

        // Detail mode shows the detail test button and the forum button. Deck mode shows only the
        // plain test button.
        if (isCardKeepType == true)
        {
            if (null != m_BattleTest)               m_BattleTest.SetActive(false);
            if (null != m_BattleTest_Detail)        m_BattleTest_Detail.SetActive(true);
            if (null != m_OpenForum)                m_OpenForum.SetActive(true);
        }
        else
        {
            if (null != m_BattleTest)               m_BattleTest.SetActive(true);
            if (null != m_BattleTest_Detail)        m_BattleTest_Detail.SetActive(false);
            if (null != m_OpenForum)                m_OpenForum.SetActive(false);
        }

        // 리스트 전환할 때마다 선택 목록을 초기화 한다.
        if (true == isCardKeepType && null != NHeroDeckInfoGui.sm_Instance)
            NHeroDeckInfoGui.sm_Instance.ClearTroopInGuiList();

        // Leaving detail mode closes the ability panel.
        if (false == isCardKeepType && null != m_CurHeroDetailAbilityGui)
            m_CurHeroDetailAbilityGui.OnClick_Close();

        // The deck info panel is open only in deck mode.
        if (null != m_HeroDeckInfoGui)
            m_HeroDeckInfoGui.OpneHeroDeckInfoGui((isCardKeepType) ? false : true);

        // The comparison uses UnityEngine.Object's bool conversion, so a destroyed list instance
        // counts as absent.
        if (true == NHeroDeckInvenGui.sm_Instance)
        {
            // The select box appears only in detail mode. m_bSelect is already true whenever this
            // branch sees Detail.
            if (true == m_bSelect && true == isCardKeepType)
                NHeroDeckInvenGui.sm_Instance.ShowSelectBox(true);
            else
                NHeroDeckInvenGui.sm_Instance.ShowSelectBox(false);
        }

        if (null != m_DetailModeCollider)
            m_DetailModeCollider.SetActive((m_HeroDetailMode == NHeroDetailMode.Detail) ? true : false);

        // In deck mode the deck ability fades in. In detail mode it fades out. The deck edit
        // widget is faded out in both modes.
        bool showDeckAbility = (m_HeroDetailMode != NHeroDetailMode.Detail) ? true : false;
        ShowDeckAbility(showDeckAbility);
        ShowDeckEdit(false);
        // Opens the hero list for deck mode and closes it for detail mode, through the toggle.
        OpenHeroInven((m_HeroDetailMode != NHeroDetailMode.Detail) ? true : false);

        // The old detail panels are closed before the camp labels are refreshed for the selected
        // troop.
        ClearHeroDetailGui();
        UpdateCampType();

        // Passes true when entering detail mode, with the fade time chosen above.
        if (null != NRtHeroManager.sm_RtInstance)
            NRtHeroManager.sm_RtInstance.FadeDeckModel(m_HeroDetailMode == NHeroDetailMode.Detail, FadeTime);

        // On entering detail mode, this branch only starts loading the selected card's model. The
        // detail panels are not built in this call.
        if (m_HeroDetailMode == NHeroDetailMode.Detail)
        {
            NCardInstance cardInst = null;
            if (null != NCardTroopInven.sm_Instance)
                cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

            if (null != cardInst)
                NHeroManager.sm_Instance.StartInstanceAssetModelLoading(cardInst.m_CardData);
        }
        else
        {
            // In deck mode, BuildDetailGui despawns the detail player and restores the deck camera
            // and collision.
            BuildDetailGui();
            return;
        }
    }

    /// <summary>
    /// Tweens alpha from the widget's current alpha, so a fade reversed halfway stays smooth. For
    /// example, fading in from 0.3 runs from 0.3 to 1. Without a UIWidget, it starts from the
    /// opposite end. Setting tweenFactor to 0 and enabling the tween restarts it.
    /// </summary>
    public void ShowDeckAbility(bool show)
    {
        if (null != m_TwAlphaDeckAbility)
        {
            UIWidget widget = m_TwAlphaDeckAbility.gameObject.GetComponent<UIWidget>();
            if (null != widget)
                m_TwAlphaDeckAbility.from = widget.color.a;
            else
            {
                m_TwAlphaDeckAbility.from = (show == true) ? 0.0f : 1.0f;
            }
            m_TwAlphaDeckAbility.to = (show == true) ? 1.0f : 0.0f;
            m_TwAlphaDeckAbility.tweenFactor = 0.0f;
            m_TwAlphaDeckAbility.enabled = true;
        }
    }

    /// <summary>
    /// Uses the same restart-from-current-alpha fade as ShowDeckAbility, applied to the deck edit
    /// widget.
    /// </summary>
    public void ShowDeckEdit(bool show)
    {
        if (null != m_TwAlphaDeckEdit)
        {
            UIWidget widget = m_TwAlphaDeckEdit.gameObject.GetComponent<UIWidget>();
            if (null != widget)
                m_TwAlphaDeckEdit.from = widget.color.a;
            else
            {
                m_TwAlphaDeckEdit.from = (show == true) ? 0.0f : 1.0f;
            }
            m_TwAlphaDeckEdit.to = (show == true) ? 1.0f : 0.0f;
            m_TwAlphaDeckEdit.tweenFactor = 0.0f;
            m_TwAlphaDeckEdit.enabled = true;
        }
    }

    /// <summary>
    /// Closes the info, menu and item-frame panels and nulls their fields. The ability panel is
    /// left open, and BuildDetailGui points it at the new player's ability.
    /// </summary>
    private void ClearHeroDetailGui()
    {
        if (null != m_CurHeroDetailInfoGui)
        {
            m_CurHeroDetailInfoGui.OnClick_Close();
            m_CurHeroDetailInfoGui = null;
        }

        if (null != m_CurHeroDetailMenuGui)
        {
            m_CurHeroDetailMenuGui.OnClick_Close();
            m_CurHeroDetailMenuGui = null;
        }

        if (null != m_CurHeroDetailItemFrameGui)
        {
            m_CurHeroDetailItemFrameGui.OnClick_Close();
            m_CurHeroDetailItemFrameGui = null;
        }
    }

    /// <summary>
    /// Outside detail mode, this despawns the detail player by spawning null, turns the detail
    /// camera off and turns deck collision on.
    /// </summary>
    public override void BuildDetailGui()
    {
        if (m_HeroDetailMode != NHeroDetailMode.Detail)
        {
            if (null != NRtHeroManager.sm_RtInstance)
                NRtHeroManager.sm_RtInstance.SpawnPlayerDetail(null);
            if (null != NRtHeroManager.sm_RtInstance)
            {
                NRtHeroManager.sm_RtInstance.SetHeroDetailCamera((m_HeroDetailMode == NHeroDetailMode.Detail) ? true : false);
                NRtHeroManager.sm_RtInstance.SetHeroDeckCollision((m_HeroDetailMode == NHeroDetailMode.Detail) ? false : true);
            }
            return;
        }

        // The sell info panel is closed before the detail view is built.
        if (null != NHeroSellInfoGui.sm_Instance)
            NHeroSellInfoGui.sm_Instance.OnClick_Close();

        NCardInstance cardInst = null;
        if (null != NCardTroopInven.sm_Instance)
            cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

        // A dirty card starts the session's Process_CardDetailInfo coroutine for that card and
        // returns. Nothing is built in this call.
        if (null != cardInst && true == cardInst.DirtyFlag && null != NSession.sm_Session)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardDetailInfo(cardInst.Card_Seq));
            return;
        }

        if (null != cardInst && null != NRtHeroManager.sm_RtInstance)
        {
            if (null != NRtHeroManager.sm_RtInstance.PlayerDetail)
            {
                // Respawns the detail player only when it holds a different card instance,
                // compared by reference, so reselecting the same card keeps the model.
                if (NRtHeroManager.sm_RtInstance.PlayerDetail.CardInst != cardInst)
                    NRtHeroManager.sm_RtInstance.SpawnPlayerDetail(cardInst);
            }
            else
                NRtHeroManager.sm_RtInstance.SpawnPlayerDetail(cardInst);
        }

        if (null != NRtHeroManager.sm_RtInstance)
        {
            NRtHeroManager.sm_RtInstance.SetHeroDetailCamera((m_HeroDetailMode == NHeroDetailMode.Detail) ? true : false);
            NRtHeroManager.sm_RtInstance.SetHeroDeckCollision((m_HeroDetailMode == NHeroDetailMode.Detail) ? false : true);
        }

        NPlayer player = null;
        if (null != NRtHeroManager.sm_RtInstance)
            player = NRtHeroManager.sm_RtInstance.PlayerDetail;

        // The info panel is created at the end of the frame, after this method returns. The menu
        // below is created at once.
        OpenDetailInfo(cardInst);

        if (null != cardInst && null != m_HeroDetailMenuGuiPrefab)
        {
            // Any existing menu is closed before a new one is added, so only one menu instance
            // exists.
            if (null != m_CurHeroDetailMenuGui)
            {
                m_CurHeroDetailMenuGui.OnClick_Close();
                m_CurHeroDetailMenuGui = null;
            }

            GameObject heroDetailMenuObj = NGuiBase.AddChild(m_HeroDetailMenuParent, m_HeroDetailMenuGuiPrefab, false);
            if (null != heroDetailMenuObj)
            {
                m_CurHeroDetailMenuGui = heroDetailMenuObj.GetComponent<NHeroDetailMenuGui>();
            }

            if (null != m_CurHeroDetailMenuGui)
                m_CurHeroDetailMenuGui.Init(cardInst, player);
        }

        // Points an open ability panel at the current player's ability, so it follows card
        // changes.
        if (null != player && null != m_CurHeroDetailAbilityGui)
            m_CurHeroDetailAbilityGui.Ability = player.m_Ability;
    }

    /// <summary>
    /// Does nothing if the card or the prefab is missing. The item frame and the info panel share
    /// m_HeroDetailInfoParent, so both are closed before the info panel is recreated.
    /// </summary>
    public void OpenDetailInfo(NCardInstance cardInst)
    {
        if (null != cardInst && null != m_HeroDetailInfoGuiPrefab)
        {
            if (null != m_CurHeroDetailItemFrameGui)
            {
                m_CurHeroDetailItemFrameGui.OnClick_Close();
                m_CurHeroDetailItemFrameGui = null;
            }

            if (null != m_CurHeroDetailInfoGui)
            {
                m_CurHeroDetailInfoGui.OnClick_Close();
                m_CurHeroDetailInfoGui = null;
            }

            StartCoroutine(InitDetailInfo(cardInst));
        }
    }

    /// <summary>
    /// Adds the info panel a frame later, fits it to the parent and initialises it with the card
    /// and the current detail player.
    /// </summary>
    IEnumerator InitDetailInfo(NCardInstance cardInst)
    {
        yield return new WaitForEndOfFrame();

        GameObject heroDetailInfoObj = NGuiBase.AddChild(m_HeroDetailInfoParent, m_HeroDetailInfoGuiPrefab, false);
        if (null != heroDetailInfoObj)
        {
            m_CurHeroDetailInfoGui = heroDetailInfoObj.GetComponent<NHeroDetailInfoGui>();
            if (null != m_CurHeroDetailInfoGui)
            {
                UIRect rect = m_CurHeroDetailInfoGui.GetComponent<UIRect>();

                // The panel is stretched top and bottom to the parent and resolved once, then its
                // anchors are released so it keeps that size.
                rect.topAnchor.target = m_HeroDetailInfoParent.transform;
                rect.bottomAnchor.target = m_HeroDetailInfoParent.transform;
                rect.ResetAnchors();
                rect.UpdateAnchors();
                rect.SetAnchor((Transform)null);

                NPlayer player = null;
                if (null != NRtHeroManager.sm_RtInstance)
                    player = NRtHeroManager.sm_RtInstance.PlayerDetail;

                m_CurHeroDetailInfoGui.Init(cardInst, player);
            }
        }
    }

    /// <summary>
    /// Showing the info panel closes the item frame, because they occupy the same area. Hiding the
    /// info panel leaves the frame alone.
    /// </summary>
    public void SetActiveDetailInfo(bool active)
    {
        if (active && null != m_CurHeroDetailItemFrameGui)
        {
            m_CurHeroDetailItemFrameGui.OnClick_Close();
            m_CurHeroDetailItemFrameGui = null;
        }

        if (null != m_CurHeroDetailInfoGui)
            m_CurHeroDetailInfoGui.SetActiveDetailInfo(active);
    }
    // Spawned HeroObject============================================================================================

    public override void UpdateGui()
    {
        NCardInstance cardInst = null;
        // This lookup is skipped for a null or empty guid.
        if (null != NCardTroopInven.sm_Instance && false == string.IsNullOrEmpty(NSession.sm_Session.SelectCardGuid))
            cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

        NPlayer player = null;
        if (null != NRtHeroManager.sm_RtInstance)
            player = NRtHeroManager.sm_RtInstance.PlayerDetail;

        // The info and menu panels are re-initialised only when both the card and the detail
        // player exist.
        if (null != cardInst && null != player)
        {
            if (null != m_CurHeroDetailInfoGui)
                m_CurHeroDetailInfoGui.Init(cardInst, player);
            if (null != m_CurHeroDetailMenuGui)
                m_CurHeroDetailMenuGui.Init(cardInst, player);
        }

        // The ability and item-frame panels refresh themselves whenever they are open.
        if (null != m_CurHeroDetailAbilityGui)
            m_CurHeroDetailAbilityGui.StartUpdateGuiCo();

        if (null != m_CurHeroDetailItemFrameGui)
            m_CurHeroDetailItemFrameGui.UpdateGui();

        if (null != m_HeroDeckAbilityGui)
            m_HeroDeckAbilityGui.UpdateHeroDeckAbilityGui(NHeroManager.sm_Instance.GetTroopType(), false);        // >@ 전투력 Update
    }

    /// <summary>
    /// Unlike UpdateGui, this re-initialises the info panel even when the card or player is null.
    /// It only runs a period check on the menu.
    /// </summary>
    public override void UpdateUnLockGui()
    {
        NCardInstance cardInst = null;
        if (null != NCardTroopInven.sm_Instance)
            cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

        NPlayer player = null;
        if (null != NRtHeroManager.sm_RtInstance)
            player = NRtHeroManager.sm_RtInstance.PlayerDetail;

        if (null != m_CurHeroDetailInfoGui)
            m_CurHeroDetailInfoGui.Init(cardInst, player);

        if (null != m_CurHeroDetailMenuGui)
            m_CurHeroDetailMenuGui.PeriodCheck(cardInst);

    }

    /// <summary>
    /// A null card shows an information error. The card that is already the master card, matched by
    /// Card_Seq, shows the leader-set error. Otherwise the leader dialog loads from m_LeaderDlgPath
    /// and is filled with the card.
    /// </summary>
    public void OpenLeaderDlg(NCardInstance leadCardInst)           // 대장 설정창 띄우기
    {
        if (null == leadCardInst)
        {
            NOkMessageBox.OpenMessageBox(
                NUtil.Localize("Label_Common_Notify"),
                NUtil.Localize("Incorrect_Information"));
            return;
        }

        NCardInstance masterCardInst = null;
        if (null != NUserInstance.sm_Instance)
            masterCardInst = NUserInstance.sm_Instance.MasterCardInst;

        if (null != masterCardInst && masterCardInst.Card_Seq == leadCardInst.Card_Seq)
        {
            NOkMessageBox.OpenMessageBox(
                NUtil.Localize("Message_Hero_LeaderSetErr_Name"),
                NUtil.Localize("Message_Hero_LeaderSetErr"));
            return;
        }

        if (true == string.IsNullOrEmpty(m_LeaderDlgPath) || null == NHeroManager.sm_Instance) return;
        // The dialog is pushed by path with the Mortality_LoadStep caching type.
        GameObject leaderDlgObj = NHeroManager.sm_Instance.PushDialog(m_LeaderDlgPath, GameLoad.CachingType.Mortality_LoadStep);
        if (null == leaderDlgObj)
            return;
        NPanelLeaderDlg leaderGui = leaderDlgObj.GetComponent<NPanelLeaderDlg>();
        if (null != leaderGui)
            leaderGui.UpdateLeaderDlg(leadCardInst);
    }

    /// <summary>
    /// Closes the ability panel if it is open. Otherwise it creates one a frame later, but only
    /// when a detail player exists.
    /// </summary>
    public override void ToggleAbility()
    {
        if (null != m_CurHeroDetailAbilityGui)
        {
            m_CurHeroDetailAbilityGui.OnClick_Close();
            m_CurHeroDetailAbilityGui = null;
        }
        else if (null != NRtHeroManager.sm_RtInstance && null != NRtHeroManager.sm_RtInstance.PlayerDetail)
        {
            StartCoroutine(InitCurHeroDetailAbilityGui());
        }
    }

    IEnumerator InitCurHeroDetailAbilityGui()
    {
        yield return new WaitForEndOfFrame();

        // The null check is repeated after the wait. If ToggleAbility runs twice in one frame, the
        // first coroutine creates the panel and the second one skips.
        if (null != m_HeroDetailAbilityGuiPrefab && null != m_HeroDetailAbilityParent && null == m_CurHeroDetailAbilityGui)
        {
            GameObject curHeroDetailAbilityObj = NGuiBase.AddChild(m_HeroDetailAbilityParent, m_HeroDetailAbilityGuiPrefab, false);
            if (null != curHeroDetailAbilityObj)
            {
                UIRect rect = curHeroDetailAbilityObj.GetComponent<UIRect>();

                rect.topAnchor.target = m_HeroDetailAbilityParent.transform;
                rect.bottomAnchor.target = m_HeroDetailAbilityParent.transform;
                rect.ResetAnchors();
                rect.UpdateAnchors();
                rect.SetAnchor((Transform)null);

                m_CurHeroDetailAbilityGui = curHeroDetailAbilityObj.GetComponent<NUpdateAbilityInfo>();
                if (null != m_CurHeroDetailAbilityGui)
                {
                    // The ability is read from the detail player as it is after the wait.
                    m_CurHeroDetailAbilityGui.Ability = NRtHeroManager.sm_RtInstance.PlayerDetail.m_Ability;
                }
            }
        }
    }

    /// <summary>
    /// Works only in detail mode. It closes any current frame, hides the info panel and creates a
    /// fresh frame at the end of the frame.
    /// </summary>
    public override void OpenItemInven()
    {
        if (m_HeroDetailMode == NHeroDetailMode.Detail)
        {
            if (null != m_CurHeroDetailItemFrameGui)
            {
                m_CurHeroDetailItemFrameGui.OnClick_Close();
                m_CurHeroDetailItemFrameGui = null;
            }

            if (null != m_CurHeroDetailInfoGui)
            {
                m_CurHeroDetailInfoGui.SetActiveDetailInfo(false);
            }

            StartCoroutine(InitHeroDetailItem());
        }
    }

    IEnumerator InitHeroDetailItem()
    {
        yield return new WaitForEndOfFrame();

        // The same post-wait null check stops two queued coroutines from creating two frames.
        if (null == m_CurHeroDetailItemFrameGui && null != m_HeroDetailItemFrameGuiPrefab)
        {
            // The frame is parented under the info panel's parent, so it takes the info panel's
            // slot.
            GameObject heroDetailItemFrameObj = NGuiBase.AddChild(m_HeroDetailInfoParent, m_HeroDetailItemFrameGuiPrefab, false);
            if (null != heroDetailItemFrameObj)
            {
                m_CurHeroDetailItemFrameGui = heroDetailItemFrameObj.GetComponent<NHeroDetailItemFrameGui>();
                if (null != m_CurHeroDetailItemFrameGui)
                {
                    UIRect rect = m_CurHeroDetailItemFrameGui.GetComponent<UIRect>();

                    rect.topAnchor.target = m_HeroDetailInfoParent.transform;
                    rect.bottomAnchor.target = m_HeroDetailInfoParent.transform;
                    rect.ResetAnchors();
                    rect.UpdateAnchors();
                    rect.SetAnchor((Transform)null);
                }

                // The info panel is hidden again after the frame exists, in case it was shown
                // during the wait.
                if (null != m_CurHeroDetailInfoGui)
                    m_CurHeroDetailInfoGui.SetActiveDetailInfo(false);
            }
        }
    }

    public void CloseItemInven()
    {
        if (null != m_CurHeroDetailItemFrameGui)
        {
            m_CurHeroDetailItemFrameGui.OnClick_Close();
            m_CurHeroDetailItemFrameGui = null;
        }
    }

    /// <summary>
    /// Returns true only while an item frame is open.
    /// </summary>
    public override bool CheckOpenInven()
    {
        if (null != m_CurHeroDetailItemFrameGui) return true;

        return false;
    }

    public override void UpdateCampType()
    {
        // The formation is read for the selected troop type and troop number.
        TroopType troopType = NCardTroopInven.sm_Instance.SelectedTroopType;
        NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        NFormationType type = NCardTroopInven.sm_Instance.GetCampFormation(troopType, troopsNo);
        // The base formation is displayed as FormationType_32.
        if (type == NFormationType.FormationType_Base) type = NFormationType.FormationType_32;

        int level = NUserInstance.sm_Instance.GetCampTypeLevel(type);
        // Levels of 0 or below are displayed as 1. For example, a level of 0 shows "1".
        if (level <= 0) level = 1;
        if (null != m_HeroCampLevel)
            m_HeroCampLevel.text = level.ToString();

        string typeStr = NConstants.GetCampName(type);
        if (null != m_HeroCampType) m_HeroCampType.text = typeStr;
    }

    /// <summary>
    /// Only sets the toggle value. The slide happens when the toggle's change callback reaches
    /// ShowHeroInven.
    /// </summary>
    public void OpenHeroInven(bool show)
    {
        if (true == m_TgHeroInven)
            m_TgHeroInven.value = show;
    }

    /// <summary>
    /// Forwards the toggle's new value to ShowHeroInven.
    /// </summary>
    public void OnChange_HeroInven()
    {
        if (true == m_TgHeroInven)
            ShowHeroInven(m_TgHeroInven.value);
    }

    public void ShowHeroInven(bool show)
    {
        // Repeated requests for the current state are ignored, so no tween restarts and no sound
        // plays.
        if (m_OpenHeroInven == show)
            return;

        // Tweens from the current position to the open or closed marker. A reversal mid-slide
        // starts from where the list is.
        TweenPosition tweenPosition = m_HeroDeckInvenParent.GetComponent<TweenPosition>();
        if (null != tweenPosition)
        {
            if (true == show)
            {
                tweenPosition.from = m_HeroDeckInvenParent.transform.localPosition;
                tweenPosition.to = m_wgtHeroInvenOn.transform.localPosition;
                tweenPosition.tweenFactor = 0.0f;
                tweenPosition.enabled = true;
            }
            else
            {
                tweenPosition.from = m_HeroDeckInvenParent.transform.localPosition;
                tweenPosition.to = m_wgtHeroInvenOff.transform.localPosition;
                tweenPosition.tweenFactor = 0.0f;
                tweenPosition.enabled = true;
            }
        }

        // Sound is skipped on the first call since Awake, because m_bInvenSound is still false
        // then.
        if (true == m_bInvenSound)
        {
            if (true == show)
            {
                if (null != NAudioManager.sm_Instance && null != m_OpenSound)
                    NAudioManager.sm_Instance.Play(m_OpenSound, Vector3.zero, name);
            }
            else
            {
                if (null != NAudioManager.sm_Instance && null != m_CloseSound)
                    NAudioManager.sm_Instance.Play(m_CloseSound, Vector3.zero, name);
            }
        }
        m_bInvenSound = true;

        // The state is recorded before the list GUI refreshes, so the refresh sees the new open
        // state.
        m_OpenHeroInven = show;
        if (null != NHeroDeckInvenGui.sm_Instance)
            NHeroDeckInvenGui.sm_Instance.UpdateInvenoGui();

        if (null != m_SideArrow)
        {
            // Starting from the opposite of show and flipping after each entry gives the
            // alternating pattern described on the field.
            bool active = !show;
            for (int i = 0; i < m_SideArrow.Length; i++)
            {
                m_SideArrow[i].SetActive(active);
                active = !active;
            }
        }
    }

    public void ShowHeroInvenFinish()
    {
        if (true == m_OpenHeroInven)
        {
        }
    }

    public void OnClick_HeroLock()
    {
        // A locked card requests flag 0 and an unlocked card requests flag 1. Both go through the
        // session's Process_CardLockOrUnLock coroutine, keyed by the card guid.
        NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
        if (null != cardInst)
        {
            if (true == cardInst.IsLock)
            {
                StartCoroutine(NSession.sm_Session.Process_CardLockOrUnLock(cardInst.CardGuid, 0));
            }
            else
            {
                StartCoroutine(NSession.sm_Session.Process_CardLockOrUnLock(cardInst.CardGuid, 1));
            }
        }

    }

    /// <summary>
    /// Refreshes the info panel's lock display and the hero list. cardInst, which defaults to null,
    /// goes to the list, and show is not read.
    /// </summary>
    public override void HeroLock(bool show = true, NCardInstance cardInst = null)
    {
        if (null != m_CurHeroDetailInfoGui)
            m_CurHeroDetailInfoGui.UpdateCardLock();

        if (true == NHeroDeckInvenGui.sm_Instance)
        {
            NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInven(cardInst);
        }
    }

    public void OnClick_OpenForum()
    {
        // Opens the hero forum page for the selected card's index, cast to int. Nothing happens
        // when no card is selected.
        NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
        if (cardInst != null)
            NForumWebpage.OpenForum(NForumWebpage.ForumType.Forum_Hero, (int)cardInst.m_CardIndex);
    }

    // 배치 자동화
    public void OnClick_AutoTroop()
    {
        // Auto placement is refused with a notice while the sell info panel is open.
        if (null != NHeroSellInfoGui.sm_Instance)
        {
            NOkMessageBox.OpenMessageBox(
                NUtil.Localize("Label_Common_Notify"),
                NUtil.Localize("ERROR_SELL_TROOP_AUTO"));
            return;
        }

        if (null != NHeroManager.sm_Instance)
        {
            // The auto-deck dialog is pushed by path with the Mortality_LoadStep caching type.
            NHeroManager.sm_Instance.PushDialog("bundle/gui/hero/NPanelAutoDeckDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);

            // The troop number is passed on only if the dialog's static instance is already set
            // when PushDialog returns.
            if (null != NPanelAutoDeckDlg.sm_Instance)
            {
                NPanelAutoDeckDlg.sm_Instance.SelectedTroopsNo = NCardTroopInven.sm_Instance.GetTroopsNo();
            }
        }
    }
}
