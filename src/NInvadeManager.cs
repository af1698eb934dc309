/*
 * Scene manager for the invade screen. Start records and pushes the stage, requests invade info,
 * reacts once to a pending troop session action, then runs the tutorial check. The Change and
 * Enter methods set the session's target stage and call LoadToSceneStage.
 */
using UnityEngine;


public class NInvadeManager : NManagerBase
{
	[HideInInspector] public NSceneInvadeRootGui rootGui;


	public static NInvadeManager sm_Instance = null;

	protected override void Awake()
	{
		base.Awake();
		
		// Awake Instance
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		// fix client stage
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.CurrentStage	= NSceneStage.SceneStage_Invade;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

	    // 결전정보 요청 
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeInfo());	
		}

		if( NSession.sm_Session != null )
		{
			// 군대 세션으로 인한 갱신이 필요한 조건 
            switch( NSession.sm_Session.SessionAction )
            {
            // Each handled troop action is reset to None after use, so a later Start does not
            // repeat the refresh. UpdateInvadeTroopIn gets false after a troop-in and true after a
            // move.
            case NSessionAction.SessionAction_TroopIn:
				if (NSceneInvadeRootGui.sm_Instance != null)
				{
					NSceneInvadeRootGui.sm_Instance.UpdateInvadeTroopIn(false);	
				}
                NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
                break;
            case NSessionAction.SessionAction_TroopOut:
               
               // 이거는 특별히 추가사항이 없다... 네... 그냥 갱신되는 구나... 
                   
                NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
                break;
            case NSessionAction.SessionAction_TroopMove:
				if (NSceneInvadeRootGui.sm_Instance != null)
				{
					NSceneInvadeRootGui.sm_Instance.UpdateInvadeTroopIn(true);		
				}
                NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
                break;
            }
		}

		// 안내 메세지 
		if (NUserInstance.sm_Instance != null)
		{
			NUserInstance.sm_Instance.ProcessTutorial();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;	
	}


	public void ChangeToPreSceneStage()
	{
		// While a screen fade is running nothing is popped, so a click during a transition leaves
		// the stage stack as it is.
		if (IsScreenFadePresent())
		{
			return;				
		}

		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}

		LoadToSceneStage();
	}

    public void ChangeLobbyInvadeStage()
    {
		if (NSession.sm_Session != null)
		{			
            NSession.sm_Session.SessionAction		= NSessionAction.SessionAction_Invade;
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_LobbyInvade;
		}

		LoadToSceneStage();
    }
	public void ChangeToDetail()
	{		
		// Unlike the other navigation methods, this method and EnterToGame use the session without
		// a null check, so a session must exist.
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
 
		LoadToSceneStage();
	}


	public void EnterToGame()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameLoading;
		LoadToSceneStage();
	}
}
