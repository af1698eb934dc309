/*
 * Runs the item-making scene. While alive it is the static instance. On start it marks the
 * item-make stage as current on the session, pushes it on the session's stage stack and runs the
 * user's tutorial step. Navigation sets the session's target stage, then calls LoadToSceneStage.
 * Going back pops the stack, and goes to the adventure stage instead when the previous stage was
 * the game stage. When the full item list finishes processing, the tab of the V3 root GUI is
 * refreshed if that GUI exists.
 */
using UnityEngine;

public class NItemMakeManager : NManagerBase
{
    public static NItemMakeManager sm_Instance = null;
    public CinemaDirector.Cutscene  m_CombinedCutscene = null;

    //-----------------------------------------------------------------
    // Engine interface.
    //-----------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;				
    }

    protected override void Start()
    {
        base.Start();
        if (NSession.sm_Session) {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_ItemMake;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }
        if (NUserInstance.sm_Instance != null) NUserInstance.sm_Instance.ProcessTutorial();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    //-----------------------------------------------------------------
    // Popular methods.
    //-----------------------------------------------------------------
    public void ChangeToPreSceneStage()
    {
        // Ignores the request while a screen fade is running, so the stage stack is not popped
        // again during a transition.
        if (IsScreenFadePresent())
            return;

        if (NSession.sm_Session.LastSceneStage() == NSceneStage.SceneStage_Game)
        {
            NSession.sm_Session.PopSceneStage();
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Aventure;
        }
        else if (NSession.sm_Session!=null)
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }

        LoadToSceneStage();
    }

    public void ChangeToItem()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Item;
        LoadToSceneStage();
    }

    public void PalyCutscene()
	{
        if (m_CombinedCutscene != null) m_CombinedCutscene.Play();
	}

    public override void OnProcess_ItemListAll()
    {
        base.OnProcess_ItemListAll();

        if (NSceneItemMakeRootGuiV3.sm_Instance != null)
        {
            NSceneItemMakeRootGuiV3.sm_Instance.UpdateTab();
        }
    }
}
