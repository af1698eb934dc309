using System.Collections;
using UnityEngine;

/// <summary>
/// Plays an in-game cut scene (NCutSceneData): step by step it shows the step's talk GUI and texts,
/// starts the step's timelines at their start times, waits the step's duration (or, for 0, until the text is skipped), follows m_GotoStepId, and at
/// the end hands play back to the game: the wave goes on, or after a clear the game leaves.
/// </summary>
public class NCutSceneDirector : MonoBehaviour
{
	public static NCutSceneDirector sm_Instance = null;

	private NCutSceneData m_CutSceneData = null;
	private NCutGuiStepGui m_StepGui = null;
	private bool m_SkipText = false;

	void Awake()
	{
		sm_Instance = this;
	}

	// In the cut scene stage nothing else plays the stage's start cut scene (the game manager skips it).
	void Start()
	{
		NTryGameData tryGame = NStageInstance.sm_Instance != null ? NStageInstance.sm_Instance.TryGameData : null;
		if (tryGame != null && tryGame.TryStageData != null && tryGame.m_TryGameState == NTryGameData.NTryGameState.TryGameState_StartCutScene)
			PlayCutScene(tryGame.TryStageData.m_StartCutScene);
	}

	void OnDestroy()
	{
		sm_Instance = null;
	}

	public bool IsPlaying()
	{
		return m_CutSceneData != null;
	}

	public void PlayCutScene(NCutSceneData cutSceneData)
	{
		if (cutSceneData == null || IsPlaying())
			return;

		m_CutSceneData = cutSceneData;
		StartCoroutine(PlayCutSceneCo());
	}

	// The cut scene is skipped: play is handed back as at its normal end.
	public void EndCut()
	{
		if (IsPlaying() == false)
			return;
		StopAllCoroutines();
		EndCutScene();
	}

	// The talk was clicked: a step that waits for it (duration 0) moves on.
	public void SkipCutText()
	{
		m_SkipText = true;
	}

	IEnumerator PlayCutSceneCo()
	{
		int stepIdx = 0;
		while (stepIdx >= 0 && stepIdx < m_CutSceneData.m_CutStepList.Count)
		{
			NCutSceneData.NCutStep step = m_CutSceneData.m_CutStepList[stepIdx];
			ShowStepGui(step);
			m_SkipText = false;

			float time = 0f;
			int textIdx = 0;
			int syncIdx = 0;
			while (step.m_Duration > 0f ? time < step.m_Duration : m_SkipText == false || textIdx < step.m_CutTextList.Count)
			{
				// Each sync (a Cinema Director timeline prefab) starts at its start time on the object it names.
				for (; syncIdx < step.m_CutSyncList.Count && time >= step.m_CutSyncList[syncIdx].m_StartTime; ++syncIdx)
					PlaySync(step.m_CutSyncList[syncIdx]);
				// Each text appears at its start time; a skip shows the next one at once.
				if (textIdx < step.m_CutTextList.Count && (time >= step.m_CutTextList[textIdx].m_StartTime || m_SkipText))
				{
					NCutSceneData.NCutText text = step.m_CutTextList[textIdx++];
					if (m_StepGui != null)
						m_StepGui.SetText(text.GetCutTextNS(), text.GetCardNameNS(), true);
					m_SkipText = false;
				}
				time += Time.deltaTime;
				yield return null;
			}

			if (step.m_GotoStepId >= 0)
				stepIdx = step.m_GotoStepId;
			else
			{
				do { ++stepIdx; } while (stepIdx < m_CutSceneData.m_CutStepList.Count && m_CutSceneData.m_CutStepList[stepIdx].m_WaitStep);
			}
		}
		EndCutScene();
	}

	void PlaySync(NCutSceneData.NCutSync sync)
	{
		GameObject res = string.IsNullOrEmpty(sync.m_SyncPath) ? null : AssetLoader.LoadAsset<GameObject>(sync.m_SyncPath, true, GameLoad.CachingType.Mortality_LoadStep);
		if (res == null)
			return;
		GameObject cine = Instantiate(res);
		GameObject owner = string.IsNullOrEmpty(sync.m_ObjName) ? null : GameObject.Find(sync.m_ObjName);
		if (owner != null)
			cine.transform.parent = owner.transform;
		CinemaDirector.Cutscene cutscene = cine.GetComponent<CinemaDirector.Cutscene>();
		if (cutscene != null)
			cutscene.Play();
	}

	void ShowStepGui(NCutSceneData.NCutStep step)
	{
		if (step.m_CutGuiPath <= 0 || NDataManager.sm_Instance == null || NManagerBase.sm_BaseInstance == null)
			return;

		if (m_StepGui != null)
			Destroy(m_StepGui.gameObject);
		GameObject go = NManagerBase.sm_BaseInstance.CreateGui(NDataManager.sm_Instance.FindStringDataMap(step.m_CutGuiPath));
		m_StepGui = go != null ? go.GetComponent<NCutGuiStepGui>() : null;
	}

	void EndCutScene()
	{
		NCutSceneData data = m_CutSceneData;
		m_CutSceneData = null;
		if (m_StepGui != null)
			Destroy(m_StepGui.gameObject);
		m_StepGui = null;

		if (data.m_HideDeck)
		{
			if (NDeckManager.sm_Instance != null)
				NDeckManager.sm_Instance.ShowDeck(true);
			if (NEnemyManager.sm_Instance != null)
				NEnemyManager.sm_Instance.ShowDeck(true);
		}

		// After the start cut scene the stage starts again, now straight into the game.
		if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData.m_TryGameState == NTryGameData.NTryGameState.TryGameState_StartCutScene)
		{
			NStageInstance.sm_Instance.StageStart();
			return;
		}

		NGameManager gm = NGameManager.sm_GameManager;
		if (gm == null)
			return;

		// A wave cut scene goes back to the wave intro (unless it already handed play over); a clear cut scene ends the game.
		if (gm.m_GameState == NGameState.NGameState_WaveCutScene)
		{
			if (data.m_GoGame == false)
			{
				gm.SkipCutScene = NGameManager.NSkipCutScene.ResumeGame;
				gm.SetGameState(NGameState.NGameState_IntroWave);
			}
		}
		else
			gm.ChangeToLobby();
	}
}
