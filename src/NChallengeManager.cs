/*
 * Drives the challenge screen. Start records the previous stage as the return target, marks the
 * session as being in the challenge stage, pushes that stage on the session's stack, then shows
 * queued popups and runs the tutorial. Each frame it asks NChallengeInven to refresh PvP info, and
 * that call throttles itself. The Change and Enter methods set NSession's target stage, then call
 * LoadToSceneStage.
 */
using UnityEngine;

public class NChallengeManager : NManagerBase
{
	public static NChallengeManager sm_Instance = null;

	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	protected override void Start()
	{
		if(NSession.sm_Session)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Challenge;

			NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
		}

		base.Start();

		if (NPopupManager.sm_Instance != null)
		{
			NPopupManager.sm_Instance.PushPopup();
		}

		if(NUserInstance.sm_Instance != null)
		{
			NUserInstance.sm_Instance.ProcessTutorial();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	protected override void Update()
	{
		base.Update();

		if (NChallengeInven.sm_Instance != null)
		{
			NChallengeInven.sm_Instance.Request_PvpInfo();
		}
	}

	public void EnterToGame()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameLoading;

		LoadToSceneStage();
	}

	public void ChangeToPreStage()
	{
		// Navigation requests are ignored while a screen fade is running.
		if (IsScreenFadePresent() == true)
			return;

		// Lobby is the fallback target; with a session it is replaced by the stage popped from the
		// stack that Start pushed onto.
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}

		LoadToSceneStage();
	}

	public void ChangeToChallengeDeck()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ChallengeDeck;

		LoadToSceneStage();
	}

	public void ChangeToDetail()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Detail;

		LoadToSceneStage();
	}

	// 보상 요청
	public void ReqPvpSeasonReward()
	{
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpSeasonReward());
	}
};
