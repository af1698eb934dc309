/*
 * Manages the multiplayer scene's stage transitions. It registers a static instance while alive.
 * On Start it records the stage it came from, marks the session as in the Multi stage and pushes
 * that onto the session's stage stack. The Change methods set the session's destination stage and
 * call LoadToSceneStage.
 */
using UnityEngine;

public class NMultiManager : NManagerBase
{
	public static NMultiManager	sm_Instance = null;

	protected override void Awake()
	{
		base.Awake();
		
		sm_Instance = this;
	}
	
	// Use this for initialization
	protected override void Start()
	{
        base.Start();

		if(NSession.sm_Session)
        {
			// The previous stage is saved before CurrentStage is overwritten; swapping these lines
			// would lose it.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Multi;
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
		// While a screen fade is present the request is dropped.
		if( IsScreenFadePresent() )
			return;

		// Lobby is the default destination, and it is overwritten by the popped stage whenever a
		// session exists.
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
		if( NSession.sm_Session != null )
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}
		
		LoadToSceneStage();
	}

	public void ChangeToGuild()
	{
		// These two methods assume a session exists, because they do not check sm_Session.
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Guild;
		
		LoadToSceneStage();
	}
    
    public void ChangeToInvade()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Invade;
		
		LoadToSceneStage();
    }
}
