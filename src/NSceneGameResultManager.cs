/*
 * Scene manager for the game result screen, reachable through sm_Instance while it exists. It
 * moves the session either to the lobby or back to the stage popped from the session.
 */
using UnityEngine;

public class NSceneGameResultManager : NManagerBase
{
	public static NSceneGameResultManager sm_Instance = null;

	public NSceneGameResultManager()
	{
	}

	protected override void Awake ()
	{
		base.Awake ();
		NSceneGameResultManager.sm_Instance = this;
	}
	
	protected override void Start ()
	{
		base.Start ();
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		NSceneGameResultManager.sm_Instance = null;
	}

	public void ChangeToLobby()
	{
		if (null != NSession.sm_Session) {
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
		}
		
		this.LoadToSceneStage ();
	}

	public void ChangePreStage()
	{
		// Ignored while a screen fade is running, so a second click cannot start another
		// transition in the middle of one.
		if( this.IsScreenFadePresent() ) return;

		NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage ();
		this.LoadToSceneStage ();
	}
}
