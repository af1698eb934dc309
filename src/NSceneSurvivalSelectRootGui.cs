/*
 * Root controller of the survival selection scene, reachable through a static instance set in
 * Awake and cleared in OnDestroy. On Start it asks NSurvivalInven for survival info. When no
 * request is sent, it refreshes the info panel and every ranking list from the data already held.
 * Button handlers hand scene changes to NSurvivalManager. Starting a game first requires a
 * death-temple deck and then opens the game-ready dialog. Claiming the season reward is limited to
 * one attempt per instance.
 */
using UnityEngine;

public class NSceneSurvivalSelectRootGui : NSceneRootGuiBase {
    public static NSceneSurvivalSelectRootGui sm_Instance;

    public GameObject m_StartSurvivalGamePrefab;

    public GameObject m_PanelSurvivalReward;
    public NSurvivalInfoGui m_SurvivalInfoGui;
    public NSurvivalRankerListGui[] m_SurvivalRankListGui;
    public UIToggle[] m_RankToggles;

    public NSurvivalRankerListGui[] m_RankerListGuis;

    /// <summary>
    /// Set when a season reward claim is sent; nothing here resets it, so later clicks on the same
    /// instance do nothing.
    /// </summary>
    bool m_SurvivalReward = false;
    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start() {
        base.Start();
        bool timer_request = false;
        if (NSurvivalInven.sm_Instance != null)
        {
            timer_request = NSurvivalInven.sm_Instance.Request_SurvivalInfo();
        }
        // Request_SurvivalInfo returns true only when it has just marked the info flag and started
        // a fetch; on false the held data is shown at once.
        if (!timer_request) {
            UpdateGuiBySurvivalInfo();
        }
    }
    protected override void OnDestroy() {
        base.OnDestroy();
        sm_Instance = null;
    }
    
    public void UpdateGuiBySurvivalInfo() {
        if (m_SurvivalInfoGui != null)
        {
            m_SurvivalInfoGui.UpdateGui();
        }
        if (m_SurvivalRankListGui != null)
        {
            // Every element must be assigned; a null entry throws here.
            for (int i = 0, i_max = m_SurvivalRankListGui.Length; i < i_max; i++)
            {
                m_SurvivalRankListGui[i].SurvivalInfoSet();
            }
        }
    }

    public void OnClick_PreStage()
    {
        if (NSurvivalManager.sm_Instance != null)
        {
            NSurvivalManager.sm_Instance.ChangeToPreSceneStage();
        }
    }

    public void OnClick_StartSurvival()
    {
        if (NSurvivalInven.sm_Instance != null)
        {
            // With an empty death-temple deck, the message box gets this object and the name
            // OnNotifyNoDeckSuvivalGame, which moves to the deck scene.
            if (NCardTroopInven.sm_Instance.TroopDic.EmptyTroop(TroopType.Troop_DeathTemple))
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetDeathTempleDeck"), this, "OnNotifyNoDeckSuvivalGame");
                return;
            }

            // The static title and troop names are set before the dialog is pushed.
            NPanelGameReadyGui.sm_titleName = NUtil.Localize("Label_Survival_Ready");
            NPanelGameReadyGui.sm_troopName = NUtil.Localize("Label_Survival_Mode");
            NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/raid/NPanelGameReadyGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }
    }

    public void OnNotifyNoDeckSuvivalGame()
    {
        if(NSurvivalManager.sm_Instance != null)
        {
            NSurvivalManager.sm_Instance.ChangeToSurvivalDeck();
        }        
    }

    public void StartSurvivalGame()
    {
        NStageInstance.sm_Instance.SendStartSurvivalGame();
    }

    public void OnClick_ChangeSurvivalDeck() {
        if (NSurvivalManager.sm_Instance != null) {
            NSurvivalManager.sm_Instance.ChangeToSurvivalDeck();
        }
    }



    public void OnClick_RewardInfo()
    {
        if (NSurvivalManager.sm_Instance != null && m_PanelSurvivalReward != null)
        {
            NSurvivalManager.sm_Instance.PushDialog(m_PanelSurvivalReward);
        }
    }
    public void OnClick_SeasonReward()
    {
        if (m_SurvivalReward)
            return;
        // A zero reward id means there is nothing to claim, so only a notice is shown and the
        // guard flag stays clear.
        if (NSurvivalInven.sm_Instance.m_DeathTempleInfo.m_seasonReward > 0)
        {
            m_SurvivalReward = true;
            if(NSurvivalManager.sm_Instance)
                NSurvivalManager.sm_Instance.SurvivalSeasonReward();
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Challenge_0001"), null, string.Empty);
        }
    }

    public void OnClick_Help() {
        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon"), null, string.Empty);
    }
}
