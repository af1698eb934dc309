/*
 * Runs the lobby scene: on start it sets up the session's scene stack, shows a loading block, and
 * either asks the session to fetch the tutorial list or calls InitLobby. The ChangeTo methods each
 * store a target stage in NSession.sm_Session and then call LoadToSceneStage. ChangePreStage pops
 * the previous stage from that stack to go back. Troop display works in two steps:
 * DestroyMainTroops empties the slot players and head-up GUIs, then OnSpawnMainTroops runs a
 * coroutine that builds one slot player per card, one per frame, and hides slots left without a
 * card. sm_Instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NLobbyManager : NPreloadManager {
    
    /// <summary>
    /// Set in Awake and reset to null in OnDestroy, so it is non-null only while a lobby manager
    /// object exists.
    /// </summary>
    public static NLobbyManager sm_Instance = null;

    /// <summary>
    /// Played in Start only when the session action is Invade; an empty value skips the music.
    /// </summary>
    public string m_InvadeMusic;
    /// <summary>
    /// Fixed slot objects for displayed heroes, indexed by deck slot position minus one; null
    /// entries are skipped everywhere.
    /// </summary>
    public NPlayer[] m_SpawnObjList = null;
    /// <summary>
    /// One head-up GUI object per built player; DestroyMainTroops destroys them and clears the
    /// list.
    /// </summary>
    List<GameObject> m_PlayerHeadUpGuiList = new List<GameObject>();

    protected override void Awake() {
        base.Awake();

        sm_Instance = this;
    }

    protected override void Start() {
        // 게임 로딩에서 넘어왔으면 Cleat StageList
        if( NSession.sm_Session != null && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_None ) {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_None;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Lobby;
            NSession.sm_Session.ClearSceneStage();
            NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
        }

        base.Start();

        NSession.TimeScale = 1.0f;

        // Closed again in OnSpawnMainTroops once a troop spawn has started.
        NLoadingBlockGui.OpenLoadingBlockGui( string.Empty, 0 );

        if( NSession.sm_Session != null && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_Invade ) {
            if( NAudioManager.sm_Instance && !string.IsNullOrEmpty( m_InvadeMusic ) )
                NAudioManager.sm_Instance.PlayMusic( m_InvadeMusic );
        }

        // When the tutorial list is not loaded yet, InitLobby is not called from this branch.
        if( NUserInstance.sm_Instance.m_Tutolist == null ) {
            // The coroutine runs on the session's component, so it is not stopped when this lobby
            // object is destroyed.
            NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_TutorialList() );
        } else {
            InitLobby();
        }

        NInAppBillingManager.init();

    }

    protected override void OnDestroy() {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Empty hook for derived lobby managers, called from Start when the tutorial list is already
    /// present.
    /// </summary>
    public virtual void InitLobby() {
        
    }

    /// <summary>
    /// For example, lobbyLevel 2 loads "bundle/scene/inlobby/sceneLobbyLv2".
    /// </summary>
    public static void LoadLobbyLevel( int lobbyLevel) {
        string LevelName = string.Format( "bundle/scene/inlobby/sceneLobbyLv{0}", lobbyLevel );
        AssetLoader.LoadLevel( LevelName, false );
    }

    public void SpawnMainDeckForVisit( int deckNum ) {
        DestroyMainTroops();

        List<NCardInstance> curCardsInTroops = null;
        // Deck numbers are clamped to 1..3, so 0 becomes 1 and 5 becomes 3.
        deckNum = Mathf.Clamp( deckNum, 1, 3 );
        if( NVisitInven.sm_Instance != null ) {
            curCardsInTroops = NVisitInven.sm_Instance.TroopDic.GetDeckCardList( NVisitInven.sm_Instance.TroopType, (NTroopsNo)deckNum ); ;
        }

        OnSpawnMainTroops( NVisitInven.sm_Instance.TroopType, (NTroopsNo)deckNum, curCardsInTroops );
    }

    /// <summary>
    /// Same flow as the visit spawn, but the deck comes from the invade target's troop dictionary
    /// and the troop type is always Troop_Invade.
    /// </summary>
    public void SpawnMainDeckForInvade( int deckNum ) {
        DestroyMainTroops();

        List<NCardInstance> curCardsInTroops = null;
        deckNum = Mathf.Clamp( deckNum, 1, 3 );
        if( NInvadeInven.sm_Instance != null ) {
            curCardsInTroops = NInvadeInven.sm_Instance.InvadeTargetInfo.m_TroopDic.GetDeckCardList( TroopType.Troop_Invade, (NTroopsNo)deckNum );
        }

        OnSpawnMainTroops( TroopType.Troop_Invade, (NTroopsNo)deckNum, curCardsInTroops );
    }

    /// <summary>
    /// Only toggles visibility; the objects stay in the list until DestroyMainTroops.
    /// </summary>
    public void ShowPlayerHeadUpGui( bool show ) {
        foreach( GameObject headUp in m_PlayerHeadUpGuiList ) {
            headUp.SetActive( show );
        }
    }

    // PublicAPI
    public void ChangeToAventure() {
        Debug.Log( "ChangeToAventure" );
        // A stored LastDeck of None falls back to deck 1, and that value is saved back to the
        // config.
        NTroopsNo deckNo = (NTroopsNo)NConfigManager.LastDeck;
        if( deckNo == NTroopsNo.TroopsNo_None ) {
            deckNo = NTroopsNo.TroopsNo_1;
            NConfigManager.LastDeck = (int)deckNo;
        }
        // An empty deck shows a notice and keeps the player in the lobby.
        if ( NCardTroopInven.sm_Instance.TroopDic.Empty(deckNo) )
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetDeck") );
            return;
        }
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Aventure;
        LoadToSceneStage();

        
    }
    /// <summary>
    /// Like most ChangeTo methods below, this runs no checks: it sets the target stage and loads
    /// it.
    /// </summary>
    public void ChangeToShop() {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
        LoadToSceneStage();
    }
    public void ChangeToSummonShop() {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SummonShop;
        LoadToSceneStage();
    }
    public void ChangeToHero() {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
        LoadToSceneStage();
    }
    public void ChangeToItem() {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Item;
        LoadToSceneStage();
    }
    public void ChangeToTrade()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemTrade;
        LoadToSceneStage();
    }
    public void ChangeToGuild() {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Guild;
        LoadToSceneStage();
    }
    public void ChangeToInfinity() {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_InfiniteSelect;
        LoadToSceneStage();
    }
    public void ChangeToQuest() {
        // Outside the editor this only shows a coming-soon notice and does not change stage.
        if (false == Application.isEditor)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon"));
            return; 
        }
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Quest;
        LoadToSceneStage();
    }
    public void ChangeToStory() {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Story;
        LoadToSceneStage();
    }
    public void ChangeToSurvival() {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Survival;
        LoadToSceneStage();
    }

    public void ChangeToChallenge()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Challenge;
        LoadToSceneStage();
    }
    public void ChangeToDual()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Dual;
        LoadToSceneStage();
    }

    public void ChangeToRaid()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Raid;
        LoadToSceneStage();
    }

    public void ChangeToRoadTrial()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_RoadTrial;
        LoadToSceneStage();
    }

    public void ChangeToFriend()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Friend;
        LoadToSceneStage();
    }
    public void ChangeToAchieve()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Achieve;
        LoadToSceneStage();
    }
    public void ChangeToBooks()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Books;
        LoadToSceneStage();
    }

	public void ChangeToRune()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Rune;
		LoadToSceneStage();
	}
	public void ChangeToInvade()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Invade;
		LoadToSceneStage();
	}
	public void ChangeToMulti()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Multi;
		LoadToSceneStage();
	}

	public void ChangeToItemMake()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemMake;
		LoadToSceneStage();
	}
	public void ChangeToItemBook()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemBook;
		LoadToSceneStage();
	}
    public void ChangeToLottery()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lottery;
        LoadToSceneStage();
    }

    public void ChangePreStage() {
        // Returns early while a screen fade is present, so no stage is popped during a transition.
        if( IsScreenFadePresent() ) return;

        // If the popped stage is the lobby, its Start sees no action and resets the stage stack.
        NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;

        // The target is whatever stage sits on top of the session's stack.
        NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        LoadToSceneStage();
    }

	public void ChangeLobbyInvadeStage()
	{
		// A lobby manager whose Start sees this action skips the stack reset and plays
		// m_InvadeMusic.
		NSession.sm_Session.SessionAction = NSessionAction.SessionAction_Invade;
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_LobbyInvade;
		LoadToSceneStage();
	}

    public void ChangeToDaily()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Daily;
        LoadToSceneStage();
    }

    public void UpdateInvedeNotify(bool notify)
    {
    }

    /// <summary>
    /// Slot players are deactivated and kept for reuse; setting CardInst to null marks them empty,
    /// which the spawn coroutine's reuse check and cleanup pass rely on.
    /// </summary>
    void DestroyMainTroops() {
        foreach( NPlayer player in m_SpawnObjList ) {
            if( player == null ) continue;
            
            player.ClearModel();
            player.CardInst = null;
            player.gameObject.SetActive( false );
        }

        foreach( GameObject headUp in m_PlayerHeadUpGuiList ) {
            // Head-up GUIs are destroyed rather than reused, because each spawn creates a new one
            // per built player.
            Destroy( headUp );
        }
        m_PlayerHeadUpGuiList.Clear();
    }
    
    /// <summary>
    /// Does not call DestroyMainTroops first, so slots already showing the same card keep their
    /// models.
    /// </summary>
    public void SpawnMainTroops() {
        if( m_SpawnObjList == null ) {
            NPopupMessageBox.OpenPopupMessageBox( "NLobbyManager::m_SpawnObjList is null.", true, false ); 
            return;
        }
        
        NTroopsNo deckNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        // With no selected troop, deck 1 is shown.
        if( deckNo == NTroopsNo.TroopsNo_None ) {
            deckNo = NTroopsNo.TroopsNo_1;
        }

        List<NCardInstance> curCardsInTroops = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList( TroopType.Troop_Base, deckNo );
        if( curCardsInTroops == null ) return;
        
        OnSpawnMainTroops( TroopType.Troop_Base, deckNo, curCardsInTroops );
    }

    public void OnSpawnMainTroops( TroopType troopType, NTroopsNo troopsNo, List<NCardInstance> curCardsInTroops ) {
        // Unity runs the coroutine up to its first yield before StartCoroutine returns, so the
        // first player is built before the loading block closes.
        StartCoroutine( OnSpawnMainTroopsCo( troopType, troopsNo, curCardsInTroops ) );

        NLoadingBlockGui.CloseLoadingBlockGui();
    }

    private IEnumerator OnSpawnMainTroopsCo( TroopType troopType, NTroopsNo troopsNo, List<NCardInstance> curCardsInTroops ) {
        
        for( int i = 0; i < curCardsInTroops.Count; i++ ) {
            NCardInstance heroCardInfo = curCardsInTroops[i];
            if( heroCardInfo == null ) {
                continue;
            }
            
            int slotIdx = i;
            // With three cards or fewer, the list index is the slot. With more, the card's deck
            // slot position is used: position 2 maps to slot 1.
            if( curCardsInTroops.Count > 3 ) {
                slotIdx = heroCardInfo.GetDeckSlotPos( troopType, troopsNo ) - 1;
            }
            
            // Slots outside the spawn array are skipped and logged with the list index, not the
            // slot.
            if( slotIdx < 0 || slotIdx >= m_SpawnObjList.Length ) {
                Debug.Log( "OnSpawnMainTroops: over index: " + i );   
                continue;
            }

            NPlayer player = m_SpawnObjList[ slotIdx ];
            if( player == null ) continue;

            // The player is activated even when the rebuild below is skipped.
            player.gameObject.SetActive( true );

            // A slot already showing this card with models loaded is left as it is, and no new
            // head-up GUI is added for it.
            if( player.CardInst == heroCardInfo && player.ModelObjList.Count > 0 ) continue;

            player.BuildPlayer( heroCardInfo );
            player.SetUseLOD(false);

            // Health and mana are filled to their maximums so the head-up GUI shows full bars.
            player.m_Ability.Hp = player.m_Ability.GetTotalLifeMax();
            player.m_Ability.Mana = player.m_Ability.GetTotalManaMax();

            GameObject playerHeadUpGuiObj = AssetLoader.LoadAsset<GameObject>( "bundle/gui/etc/NPlayerHeadUpGuiPrefab.prefab", true, GameLoad.CachingType.Mortality_LoadStep );
            if( playerHeadUpGuiObj != null ) {
                // The head-up GUI is parented under m_UiCam and is then filled from the newly
                // built player.
                GameObject guiObj = NGuiBase.AddChild( m_UiCam, playerHeadUpGuiObj, false );
                NPlayerHeadUpGui playerHeadUpGui = guiObj.GetComponent<NPlayerHeadUpGui>();
                if( playerHeadUpGui != null ) {
                    playerHeadUpGui.UpdatePlayerHeadUpGui( player );
                }

                m_PlayerHeadUpGuiList.Add( guiObj );
            }

            if( player.m_Ai != null ) {
                player.m_Ai.AniState_Stand( 1 );
                player.m_Ai.PlayAniState( "idlestand" );
            }

            // Building one player per frame spreads the model loading cost across frames.
            yield return( new WaitForEndOfFrame() );
        }

        // 빈 슬롯을 디스플레이에서 뺀다.
        for( int i = 0; i < m_SpawnObjList.Length; i++ ) {
            if( m_SpawnObjList[i] != null && m_SpawnObjList[i].CardInst == null )
                m_SpawnObjList[i].gameObject.SetActive( false );
        }

        yield return null;
    }

    /// <summary>
    /// Does nothing when there is no base manager, the dialog prefab fails to open, or it has no
    /// NEventWebpage component.
    /// </summary>
    public void OpenEventWebPage( string url ) {
        if( NManagerBase.sm_BaseInstance != null ) {
            GameObject popupObj = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/etc/NEventWebPage.prefab" );
            if( popupObj != null ) {
                NEventWebpage eventWeb = popupObj.GetComponent<NEventWebpage>();
                if( eventWeb != null ) {
                    eventWeb.SetURL( url );
                }
            }
        }
    }

    /// <summary>
    /// Empty hook for derived lobby managers to handle a touched player.
    /// </summary>
    public virtual void OnTouch_Player( NPlayer player ) {

    }
}
