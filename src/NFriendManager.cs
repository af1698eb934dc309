/*
 * Scene manager for the friend scene: it records the friend stage on the session's stage stack
 * when the scene starts, and loads either the stage popped from that stack or the lobby-invade
 * stage on request.
 */
using UnityEngine;

public class NFriendManager : NManagerBase 
{
	public static NFriendManager sm_Instance = null;
	
	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
		
		if(NSession.sm_Session)
		{
			// The stage active before this scene becomes ToSceneStage, then the friend stage is
			// made current and pushed.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Friend;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);	
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void ChangeToPreSceneStage()
	{
		// Ignored while a screen fade is running.
		if(IsScreenFadePresent())
			return;

        NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        LoadToSceneStage();
	}

    public void ChangeLobbyInvadeStage()
    {
		NSession.sm_Session.SessionAction = NSessionAction.SessionAction_Invade;
		// The invade stage is pushed before loading the lobby-invade stage.
		NSession.sm_Session.PushSceneStage(NSceneStage.SceneStage_Invade);
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_LobbyInvade;
        LoadToSceneStage();
    }

}
