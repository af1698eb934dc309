using UnityEngine;

/// <summary>
/// Scene manager of the cut scene loading scene: picks the stage's start or clear cut scene from the
/// try-game state, preloads its talk GUIs, and loads the cut scene's own scene (m_CutScenePath; with
/// synchronous scene loads the screen fade loads it).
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

		// Without a cut scene the game is entered directly (as a game, or it would wait in the cut scene state).
		NSession.sm_Session.ToSceneStage = string.IsNullOrEmpty(m_CutScenePath) ? NSceneStage.SceneStage_GameLoading : NSceneStage.SceneStage_CutScene;
		if (string.IsNullOrEmpty(m_CutScenePath))
		{
			sm_Instance = null;
			if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData.m_TryGameState == NTryGameData.NTryGameState.TryGameState_StartCutScene)
				NStageInstance.sm_Instance.TryGameData.m_TryGameState = NTryGameData.NTryGameState.TryGameState_Game;
		}
		// The talk GUIs are preloaded; the cut scene's scene has no stage of its own and loads by its path (stage None).
		AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.OnPre_Load(string.IsNullOrEmpty(m_CutScenePath) ? NSceneStage.SceneStage_GameLoading : NSceneStage.SceneStage_None, m_CutScenePath));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
		// As the other loaders: the preload is over (the back key waits on None).
		AssetLoader.CurrentStep = GameLoad.LoadAndDownloadStep.None;
	}

	protected override void RegistLoad()
	{
		if (m_CutSceneData == null)
			return;
		foreach (NCutSceneData.NCutStep step in m_CutSceneData.m_CutStepList)
		{
			if (step.m_CutGuiPath > 0)
				AddPreload(step.m_CutGuiPath, true);
		}
	}
}
