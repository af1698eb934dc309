/*
 * Shows a pre-game ready panel. Start fills the title and troop labels from static strings, caches
 * each camp deck's card slots, and picks the troop and formation from the troop inventory and the
 * current stage. It then sets the cost icon and the friend-or-game widgets, and calls UpdateTroop.
 * UpdateTroop and UpdateChangeTroopNo both end in UpdateGui, which shows the one deck that matches
 * the formation and places the troop's deck cards into that deck's slots by slot position. The
 * click handlers either send the player to a team-setup scene for the current stage or start the
 * game for the current mode or stage, then close the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPanelGameReadyGui : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy so other code can reach the open panel; it is null
    /// when no panel exists.
    /// </summary>
    public static NPanelGameReadyGui sm_Instance;
    /// <summary>
    /// Read only once in Start, so it must be assigned before the panel starts; later changes do
    /// not reach the label.
    /// </summary>
    public static string       sm_titleName;
    public static string       sm_troopName;

    public UILabel m_titleLabel;
    public UILabel m_Troop_Name;

    public GameObject[] m_CampDecks;
    /// <summary>
    /// Holds one list per entry of m_CampDecks, filled in Start while each deck is briefly active.
    /// Each list keeps every card slot of its deck, even after UpdateGui has hidden some of them.
    /// </summary>
    public List<NUpdateCardInstInfo>[] m_CampCardList;
    /// <summary>
    /// Holds the slots of the deck that UpdateGui showed last.
    /// </summary>
    protected NUpdateCardInstInfo[] m_CardInfos;

    protected NTroopsNo          m_SelectTroop = NTroopsNo.TroopsNo_1;
    protected NFormationType     m_SelectTroopCamp = NFormationType.FormationType_32;
    protected TroopType m_troopType;

    public UISprite m_spCostIcon;
    public UILabel m_lbCount;
    public UILabel m_lbCampName;
    public UILabel m_lbButtonName;

    public GameObject m_wgFriend;
    public GameObject m_wgGame;

    void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        if (null != m_titleLabel)
        {
            m_titleLabel.text = sm_titleName;
        }
        if (null != m_Troop_Name) {
            m_Troop_Name.text = sm_troopName;
        }

        if (null != m_CampDecks)
        {
            m_CampCardList = new List<NUpdateCardInstInfo>[m_CampDecks.Length];
            for (int i = 0; i < m_CampDecks.Length; i++)
            {
                NUpdateCardInstInfo[] cardInfos = null;
                // GetComponentsInChildren without includeInactive skips inactive objects, so the
                // deck is switched on just long enough to collect its slots and is switched off
                // again at the end of the loop.
                m_CampDecks[i].SetActive(true);
                cardInfos = m_CampDecks[i].GetComponentsInChildren<NUpdateCardInstInfo>();
                if (null != cardInfos)
                {
                    m_CampCardList[i] = new List<NUpdateCardInstInfo>();
                    for (int j = 0; j < cardInfos.Length; j++)
                    {
                        m_CampCardList[i].Add(cardInfos[j]);
                    }
                }
                m_CampDecks[i].SetActive(false);
            }
        }

        // Troopinfo
        if (null != NCardTroopInven.sm_Instance && null != NSession.sm_Session)
        {
            m_SelectTroop = NCardTroopInven.sm_Instance.SelectedTroopsNo;
            m_troopType = NCardTroopInven.sm_Instance.SelectedTroopType;
            // Challenge, survival, raid and story stages always use troop 1, whatever the
            // inventory has selected; the formation is then looked up for that troop.
            if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Challenge ||
                NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Survival ||
                NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Raid ||
                NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Story
                ) {
                m_SelectTroop = NTroopsNo.TroopsNo_1;
            }
            m_SelectTroopCamp = NCardTroopInven.sm_Instance.GetCampFormation(m_troopType, m_SelectTroop);            
        }

        
        // In story stages the count label shows the stage's crystal requirement (for example, 5
        // gives "X 5"), and the icon is set only when stage data exists. Other stages set only the
        // icon and leave the count label as it is.
        if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Story) {
            if (null != NStageInstance.sm_Instance && null != NStageInstance.sm_Instance.TryGameData && null != NStageInstance.sm_Instance.TryGameData.TryStageData)
            {
                if (null != m_spCostIcon)
                {
                    m_spCostIcon.spriteName = GetWealthSprite(m_troopType);
                }
                if (null != m_lbCount)
                {
                    m_lbCount.text = string.Format("X {0}", NStageInstance.sm_Instance.TryGameData.TryStageData.m_NeedCrystal);
                }
            }
        } else{
            if (null != m_spCostIcon)
            {
                m_spCostIcon.spriteName = GetWealthSprite(m_troopType);
            }
        }

        // Friend and lobby-visit stages show the friend widget and hide the game widget; every
        // other stage does the reverse.
        if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Friend || NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_LobbyVisit)
        {
            if (null != m_wgFriend)
            {
                m_wgFriend.SetActive(true);
            }
            if (null != m_wgGame)
            {
                m_wgGame.SetActive(false);
            }
        }
        else
        {
            if (null != m_wgFriend)
            {
                m_wgFriend.SetActive(false);
            }
            if (null != m_wgGame)
            {
                m_wgGame.SetActive(true);
            }
        }               

        // Troop UI.
        UpdateTroop();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Maps the troop type to the sprite name of its cost icon; a type not listed here returns an
    /// empty string.
    /// </summary>
    protected string GetWealthSprite(TroopType troopType)
    {
        string btnSpriteName = string.Empty;
        switch (troopType)
        {
            case TroopType.Troop_Base:
                {
                    btnSpriteName = "stamina";
                    break;
                }
            case TroopType.Troop_Raid:
                {
                    btnSpriteName = "icRaidAttack";
                    break;
                }
            case TroopType.Troop_Pvp:
                {
                    btnSpriteName = "staminaPvp";
                    break;
                }
            case TroopType.Troop_DeathTemple:
                {
                    btnSpriteName = "staminaSuvival";
                    break;
                }
            case TroopType.Troop_RoadTrial:
                {
                    btnSpriteName = "staminaRoadTrial";
                    break;
                }
        }
        return btnSpriteName;
    }

    public void UpdateTroop()
    {
        // The troop number is parsed from a fixed "1", so chageTroopNo is 1 and the cast gives the
        // troop whose value is 1. The None fallback and the TroopsNo_3 limit guard the cast.
        string param = "1";
        int chageTroopNo = int.Parse(param);
        int troopIdxs = Mathf.Clamp(chageTroopNo - 1, 0, chageTroopNo);
        NTroopsNo selTroopNo = (NTroopsNo)chageTroopNo;

        if (NTroopsNo.TroopsNo_None == selTroopNo)
        {
            selTroopNo = NTroopsNo.TroopsNo_1;
        }
        
        if (selTroopNo > NTroopsNo.TroopsNo_3)
        {
            Debug.Log("OnChange_Troop::troopIdxs(" + chageTroopNo + ") over limit.");
            return;
        }

        m_SelectTroop = selTroopNo;
        bool isWait = false;

        NFormationType formation = NFormationType.FormationType_32;
        if (null != NCardTroopInven.sm_Instance)
        {
            formation = NCardTroopInven.sm_Instance.GetCampFormation(m_troopType, m_SelectTroop);
            // When Request_TroopsInfo returns true, the inventory is waiting on troop info and the
            // refresh is skipped here. When it returns false, or no inventory exists, UpdateGui
            // runs at once with the formation found here or the FormationType_32 default.
            isWait = NCardTroopInven.sm_Instance.Request_TroopsInfo(m_troopType);
        }

        if (isWait == false)
        {
            UpdateGui(formation);
        }
    }

    /// <summary>
    /// Refreshes the panel for the troop already held in m_SelectTroop, without requesting troop
    /// info.
    /// </summary>
    public void UpdateChangeTroopNo()
    {
        NFormationType formation = NFormationType.FormationType_32;
        if (null != NCardTroopInven.sm_Instance)
        {
            formation = NCardTroopInven.sm_Instance.GetCampFormation(m_troopType, m_SelectTroop);
        }

        UpdateGui(formation);
    }

    /// <summary>
    /// The formation argument picks which deck is shown, while campType is looked up again from the
    /// inventory for the name-and-level label. A campType of None falls back to FormationType_32,
    /// and a level of zero or below is shown as 1, for example "name Lv.1".
    /// </summary>
    public void UpdateGui(NFormationType formation)
    {
        if (formation != m_SelectTroopCamp)
        {
            m_SelectTroopCamp = formation;
        }

        NFormationType campType = NCardTroopInven.sm_Instance.GetCampFormation(m_troopType, m_SelectTroop);

        if (NFormationType.FormationType_None == campType)
        {
            campType = NFormationType.FormationType_32;
        }

        int campLevel = NUserInstance.sm_Instance.GetCampTypeLevel(campType);

        if (campLevel <= 0)
        {
            campLevel = 1;
        }

        if (m_lbCampName)
        {
            m_lbCampName.text = string.Format("{0} Lv.{1}", NConstants.GetCampName(campType), campLevel);
        }

        NCardInstance[] array = null;
        if (null != NCardTroopInven.sm_Instance)
        {
            array = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(m_troopType, m_SelectTroop);   
        }

        int campIdx = 0;
        if (null != m_CampDecks)
        {
            // Takes the formation value minus one, clamped to 0..4: a value of 3 shows deck 2,
            // values of 1 or less show deck 0, and values above 5 show deck 4.
            campIdx = Mathf.Clamp((int)formation - 1, 0, 4);
            for (int i = 0; i < m_CampDecks.Length; i++)
            {
                if (null == m_CampDecks[i])
                {
                    continue;
                }

                if (campIdx != i)
                {
                    m_CampDecks[i].SetActive(false);
                }
                else
                {
                    m_CampDecks[i].SetActive(true);    
                    m_CardInfos = m_CampDecks[i].GetComponentsInChildren<NUpdateCardInstInfo>();
                }
            }
        }

        // The cached list from Start replaces the slots just read, because slots hidden by an
        // earlier call are inactive and GetComponentsInChildren would miss them.
        if (null != m_CampCardList && campIdx < m_CampCardList.Length)
        {
            m_CardInfos = m_CampCardList[campIdx].ToArray();
        }

        if(null != m_CardInfos)
        {
            // Every slot is cleared and hidden first, so slots that get no card for this troop
            // stay hidden.
            for (int i = 0; i < m_CardInfos.Length; i++)
            {
                if (null == m_CardInfos[i])
                {
                    continue;
                }

                m_CardInfos[i].Card_Inst = null;
                m_CardInfos[i].InitCardInfo();
                m_CardInfos[i].gameObject.SetActive(false);
            }
            if (null != array)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if (null == array[i])
                    {
                        continue;
                    }
                    // Deck slot positions are 1-based: position 1 fills slot 0. A card with
                    // position 0 or below, or a position beyond the slot count, is not shown.
                    int gridIdx = array[i].GetDeckSlotPos(m_troopType, m_SelectTroop) - 1;
                    if (gridIdx < 0)
                    {
                        continue;
                    }
                    if (gridIdx < m_CardInfos.Length && null != m_CardInfos[gridIdx])
                    {
                        m_CardInfos[gridIdx].gameObject.SetActive(true);
                        m_CardInfos[gridIdx].Card_Inst = array[i];
                    }
                }
            }
        }
    }

    public void OnClick_ChangeHero()
    {
        if (null != NPopupManager.sm_Instance)
        {
            // Queues this panel's prefab as a popup for the current stage before the scene
            // changes.
            NPopupManager.sm_Instance.Add_Popup("bundle/gui/raid/NPanelGameReadyGuiPreFab.prefab", NSession.sm_Session.CurrentStage, 0.2f);
        }
        // 현재 위치에 맞게 팀 설정 화면으로 이동해준다.
        if (null != NManagerBase.sm_BaseInstance)
        {
            switch (NSession.sm_Session.CurrentStage)
            {
                case NSceneStage.SceneStage_Story:
                    {                        
                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Hero);
                    }
                    break;
                case NSceneStage.SceneStage_Challenge:
                case NSceneStage.SceneStage_LobbyVisit:
                case NSceneStage.SceneStage_Friend:
                    {
                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_ChallengeDeck);
                    }
                    break;
                case NSceneStage.SceneStage_Raid:
                    {
                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_RaidDeck);
                    }
                    break;
                case NSceneStage.SceneStage_Survival:
                    {
                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_SurvivalDeck);
                    }
                    break;
                // The road-trial deck stage maps to itself; stages not listed here do nothing
                // beyond the popup.
                case NSceneStage.SceneStage_RoadTrialDeck:
                    {
                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_RoadTrialDeck);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public virtual void OnClick_GameStart()
    {
        // With a game manager present, the start request follows the game mode. Without one, it
        // follows the scene stage and goes to that scene's root GUI or inventory instance.
        if (null != NGameManager.sm_GameManager)
        {
            switch (NGameManager.sm_GameManager.GetGameMode())
            {
                case NGameMode.Challenge:
                    if (null != NStageInstance.sm_Instance)
                    {
                        NStageInstance.sm_Instance.SendStartPvpGame();
                    }
                    break;
                case NGameMode.Raid:
                    if (null != NStageInstance.sm_Instance)
                    {
                        NStageInstance.sm_Instance.SendStartRaidGame();
                    }
                    break;
                case NGameMode.DeathTemple:
                    if (null != NStageInstance.sm_Instance)
                    {
                        NStageInstance.sm_Instance.SendStartSurvivalGame();
                    }
                    break;
                case NGameMode.RoadTrial:
                    if (null != NStageInstance.sm_Instance)
                    {
                        NStageInstance.sm_Instance.SendStartRoadTrialGame();
                    }
                    break;
                case NGameMode.PvPFriend:
                    if (null != NStageInstance.sm_Instance)
                    {
                        NStageInstance.sm_Instance.SendStartPvpGameWithFriend();
                    }
                    break;
                case NGameMode.Story:
                    if (null != NStageInstance.sm_Instance)
                    {
                        NStageInstance.sm_Instance.StartStoryGame();
                    }
                    break;
                default:break;
            }
        }
        else
        {
            switch (NSession.sm_Session.CurrentStage)
            {
                case NSceneStage.SceneStage_Raid:
                    {
                        if (null != NSceneRaidRootGui.sm_Instance)
                        {
                            NSceneRaidRootGui.sm_Instance.StartRaidGame();
                        }
                    }
                    break;
                case NSceneStage.SceneStage_Survival:
                    {
                        if (null != NSceneSurvivalSelectRootGui.sm_Instance)
                        {
                            NSceneSurvivalSelectRootGui.sm_Instance.StartSurvivalGame();
                        }
                    }
                    break;
                case NSceneStage.SceneStage_Challenge:
                    {
                        if (null != NSceneChallengeRootGui.sm_Instance)
                        {
                            NSceneChallengeRootGui.sm_Instance.StartChallengeGame();
                        }
                    }
                    break;
                case NSceneStage.SceneStage_LobbyVisit:
                    {
                        if (null != NSceneVisitRootGui.sm_Instance)
                        {
                            NSceneVisitRootGui.sm_Instance.StartPvpGameWidhFriend();
                        }
                    }
                    break;
                case NSceneStage.SceneStage_Story:
                    {
                        if (null != NStageInstance.sm_Instance)
                        {
                            NStageInstance.sm_Instance.SetStoryGame();
                        }
                    }
                    break;
                case NSceneStage.SceneStage_Friend:
                    {
                        if (null != NVisitInven.sm_Instance)
                        {
                            NVisitInven.sm_Instance.StartPvpGameWidhFriend();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        // The panel closes after every branch, including modes or stages that have no start
        // action.
        OnClick_Close();
    }    
}
