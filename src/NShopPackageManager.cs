/*
 * Runs the shop package scene. Start marks the session's current stage as SceneStage_ShopPackage,
 * pushes it on the session's stage stack and calls Account1stDone with AchievementShop;
 * ChangePreStage later pops that stack to leave.
 */
using UnityEngine;

public class NShopPackageManager : NManagerBase
{
    public static NShopPackageManager sm_Instance   = null;     // singleton

    
    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        if(NSession.sm_Session)
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_ShopPackage;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

        if(NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.Account1stDone(NAccount1st.AchievementShop);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }    

    public void ChangePreStage()
    {
        // Each call pops the stage stack, so requests during a screen fade are ignored rather than
        // popping again.
        if(IsScreenFadePresent())
        {
            return;
        }

        NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        // A previous stage of SceneStage_Game is not reloaded directly; the scene goes to lobby
        // loading with the lobby as the sub-stage.
        if(NSession.sm_Session.ToSceneStage == NSceneStage.SceneStage_Game)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_LobbyLoading;
            NSession.sm_Session.ToSubSceneStage = NSceneStage.SceneStage_Lobby;
        }

        LoadToSceneStage();
    }
}
