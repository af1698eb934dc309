/*
 * Manages the dual scene: on start it records where the player came from, makes the dual stage the
 * current stage and pushes it on the session's stage stack. Scene changes go back to a stage
 * popped from that stack, or forward to dual pick, and the manager can also open the registration
 * permission dialog.
 */
using UnityEngine;


public class NDualManager : NManagerBase
{
	public static NDualManager sm_Instance = null;

	public GameObject m_DualRegPermissionPreFab = null;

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
			// ToSceneStage is set to the previous CurrentStage before CurrentStage is overwritten,
			// so the stage we came from is kept.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Dual;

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

		// This Lobby value is always replaced by the popped stage when a session exists, so the
		// real destination comes from the stack.
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;

        // ToSceneStage 가 이전 정보를 갖고 있어 오작동 나는 문제 수정. 편법이긴 하지만.
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}

		// Nothing happens while a screen fade is running, because of the check at the top of the
		// method.
		LoadToSceneStage();
	}

	public virtual void OpenDualRegPermissionDlg()
	{
		if (m_DualRegPermissionPreFab != null)
		{
			// The permission dialog is pushed only when a prefab has been set in the inspector.
			PushDialog(m_DualRegPermissionPreFab);
		}
	}

	public void ChangeToDualPick()
	{
		// Unlike ChangeToPreStage, this does not check for a screen fade and does not pop the
		// stage stack.
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_DualPick;
		LoadToSceneStage();
	}
}
