using UnityEngine;

/// <summary>
/// Scene manager of the cut scene loading scene: picks the stage's start or clear cut scene from the
/// try-game state, preloads its talk GUIs, and moves on to the cut scene; the screen fade then loads
/// the cut scene's own scene (m_CutScenePath).
/// </summary>
public class NCutSceneLoadingManager : NPreloadManager
{
	public static NCutSceneLoadingManager sm_Instance = null;

	[HideInInspector] public string m_CutScenePath = string.Empty;

	private NCutSceneData m_CutSceneData = null;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;

		NTryGameData tryGame = NStageInstance.sm_Instance != null ? NStageInstance.sm_Instance.TryGameData : null;
		if (tryGame != null && tryGame.TryStageData != null)
		{
			if (tryGame.m_TryGameState == NTryGameData.NTryGameState.TryGameState_StartCutScene)
				m_CutSceneData = tryGame.TryStageData.m_StartCutScene;
			else if (tryGame.m_TryGameState == NTryGameData.NTryGameState.TryGameState_ClearCutScene)
				m_CutSceneData = tryGame.TryStageData.m_WaveClearCutScene;
		}
		if (m_CutSceneData != null)
			m_CutScenePath = m_CutSceneData.GetScenePath();
	}

	protected override void Start()
	{
		if (NSession.sm_Session != null)
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_CutSceneLoading;
		base.Start();

		// Without a cut scene the game is entered directly.
		NSession.sm_Session.ToSceneStage = string.IsNullOrEmpty(m_CutScenePath) ? NSceneStage.SceneStage_GameLoading : NSceneStage.SceneStage_CutScene;
		if (string.IsNullOrEmpty(m_CutScenePath))
			sm_Instance = null;
		LoadToSceneStage();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	protected override void RegistLoad()
	{
		if (m_CutSceneData == null)
			return;
		foreach (NCutSceneData.NCutStep step in m_CutSceneData.m_CutStepList)
		{
			if (step.m_CutGuiPath >= 0)
				AddPreload(step.m_CutGuiPath, true);
		}
	}
}
