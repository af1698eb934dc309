/*
 * Scene manager for the raid screen. Start saves the previous stage as the destination, marks the
 * current stage as raid and pushes it on the session's stage stack, all before base startup. It
 * then shows queued popups and runs tutorial processing. ChangeToPreStage and ChangeToRaidDeck set
 * the session's target stage and call LoadToSceneStage to leave the scene.
 */
using UnityEngine;

public class NRaidManager : NManagerBase
{
    public static NRaidManager sm_Instance = null;

    //------------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    //------------------------------------------------------------------------------
    protected override void Start()
    {
        // The session stage is switched before base.Start so that base startup already sees the
        // raid stage as current.
        if(NSession.sm_Session)
        { 
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Raid;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

        base.Start();

        if(NPopupManager.sm_Instance != null)
        {
            NPopupManager.sm_Instance.PushPopup();
        }

        #region Tutorial
        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.ProcessTutorial();
        }
        #endregion
    }

    //------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    //------------------------------------------------------------------------------
    public override void SetMainGui()
    {
        base.SetMainGui();
    }

    //------------------------------------------------------------------------------
    public void ChangeToPreStage()
    {
        // Ignored while a screen fade is active, so a repeated click during a transition does not
        // start a second load.
        if (IsScreenFadePresent() == true)
            return;

        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
        if (NSession.sm_Session != null)
        {
            // The stage popped from the session stack replaces the lobby default set just above.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }
        LoadToSceneStage();
    }

    public void ChangeToRaidDeck()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_RaidDeck;
        LoadToSceneStage();
    }
}
