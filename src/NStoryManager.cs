using UnityEngine;

/// <summary>
/// Scene manager for story mode: sets the story stage, fetches fresh story progress on entering and
/// selects the user's last chapter, zooms the camera onto a chosen slot, and goes back.
/// </summary>
public class NStoryManager : NManagerBase
{
	public static NStoryManager sm_Instance = null;

	public NMainCamera m_MainCamera;
	public float m_ZoomDistance = 10.0f;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		if (NSession.sm_Session)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Story;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
		base.Start();

		// Progress may have changed in a game since the last visit.
		if (NStoryInven.sm_Instance != null)
			NStoryInven.sm_Instance.Clear();
		if (NSession.sm_Session)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GetStorySaveData());
		NSession.TimeScale = 1f;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void ChangePreStage()
	{
		if (IsScreenFadePresent())
			return;

		NSceneStage prevStage = NSession.sm_Session.PopSceneStage();
		NSession.sm_Session.ToSceneStage = prevStage != NSceneStage.SceneStage_Game ? prevStage : NSceneStage.SceneStage_Lobby;
		LoadToSceneStage();
	}

	// Moves the camera to look at the slot from m_ZoomDistance away, keeping its current direction.
	public void CameraZoomIn(Vector3 target)
	{
		if (m_MainCamera == null)
			return;

		Vector3 dir = (m_MainCamera.transform.position - target).normalized;
		m_MainCamera.SetCameraMove(target + dir * m_ZoomDistance, target, false, 0.0f);
	}
}
