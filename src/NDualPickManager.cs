/*
 * Manages the dual pick scene: Start makes dual pick the current stage, remembers the previous
 * stage and pushes the new one, and ChangeToPreStage loads the stage popped from the session's
 * stack, doing nothing while a screen fade runs.
 */
using UnityEngine;

public class NDualPickManager : NManagerBase
{
	public static NDualPickManager sm_Instance = null;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start()
	{
		if (NSession.sm_Session)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_DualPick;

			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void ChangeToPreStage()
	{
		if (IsScreenFadePresent())
		{
			return;
		}
		
		// Dual is only a default: when a session exists, it is replaced by the stage popped from
		// the stack below.
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Dual;

        // ToSceneStage 가 이전 정보를 갖고 있어 오작동 나는 문제 수정. 편법이긴 하지만.
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}

		LoadToSceneStage();
	}
}
