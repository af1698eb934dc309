using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A stage with a start cut scene. Its start goes through the cut scene loading scene into the cut scene's own
// scene, where the director plays the steps: the talk GUI shows each text at its time, a click on the talk shows the next at once, the
// step's sync timeline runs, the skip ends the cut scene, and the stage starts again, now into the game loading scene.
public class CutSceneStageTests
{
	static NCutSceneData.NCutText Text(string text, float start) { return new NCutSceneData.NCutText { m_Text = text, m_StartTime = start }; }

	[Fact]
	public void StartCutSceneLoadsItsScenePlaysTheTalkAndTheSkipEntersTheGameLoading()
	{
		Frames.Reset();
		GameObject keep = new GameObject("Managers");
		keep.AddComponent<NDontDestroy>();
		keep.AddComponent<AssetLoader>().m_TotalPackage = true;
		foreach (System.Type t in new[] { typeof(NConstants), typeof(NDataManager), typeof(NStageInstance), typeof(NCardTroopInven), typeof(NSession) })
			keep.AddComponent(t);
		new GameObject("UI Camera").AddComponent<NDontDestroy>();
		Frames.PrefabFiles("Prefabs/UI/Etc/NScreenFadeGuiPreFab", "bundle/gui/cutscene/NCutGuiStepGui", "bundle/gui/cutscene/NCutCine01", "bundle/gui/cutscene/NCutTitleGui");
		EngineLoop.RunFrame();

		Arena.Table<string>("m_StringDataMap")[40] = "bundle/scene/cut/sceneCut01.unity";
		Arena.Table<string>("m_StringDataMap")[41] = "bundle/gui/cutscene/NCutGuiStepGui.prefab";
		NCutSceneData.NCutStep step = new NCutSceneData.NCutStep { m_GotoStepId = -1, m_CutGuiPath = 41 };
		step.m_CutTextList.Add(Text("Wake up", 0f));
		step.m_CutTextList.Add(Text("The gate is open", 60f));
		step.m_CutSyncList.Add(new NCutSceneData.NCutSync { m_ObjName = "Director", m_SyncPath = "bundle/gui/cutscene/NCutCine01.prefab" });
		NCutSceneData cut = new NCutSceneData { m_Index = 5, m_ScenePathId = 40 };
		cut.m_CutStepList.Add(step);
		Arena.Table<NCutSceneData>("m_CutSceneDataMap")[5] = cut;
		NStageInstance.sm_Instance.TryGameData.TryStageData = new NStageData { m_StageIndex = 101, m_GameMode = NGameMode.Adventure, m_StartCutSceneId = 5 };

		bool gameLoading = false;
		SceneManager.RegisterScene("sceneCutSceneLoading", () => new GameObject("CutSceneLoading").AddComponent<NCutSceneLoadingManager>());
		SceneManager.RegisterScene("sceneCut01", () =>
		{
			new GameObject("Manager").AddComponent<NManagerBase>();
			new GameObject("Director").AddComponent<NCutSceneDirector>();
			new GameObject("CutSceneGui").AddComponent<NSceneCutSceneRootGui>().m_TalkUpdateTime = 0f;
		});
		SceneManager.RegisterScene("sceneLoading", () => gameLoading = true);
		Frames.Spawn<NManagerBase>();
		EngineLoop.RunFrame();

		NStageInstance.sm_Instance.StageStart();
		Frames.RunUntil(() => NCutSceneLoadingManager.sm_Instance != null);
		Assert.Equal(NSceneStage.SceneStage_CutSceneLoading, NSession.sm_Session.CurrentStage);
		Assert.Equal("bundle/scene/cut/sceneCut01.unity", NCutSceneLoadingManager.sm_Instance.m_CutScenePath);

		// The cut scene's scene: the director plays the start cut scene; the talk shows word by word.
		System.Reflection.FieldInfo stepGui = typeof(NCutSceneDirector).GetField("m_StepGui", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Frames.RunUntil(() => NCutSceneDirector.sm_Instance != null && stepGui.GetValue(NCutSceneDirector.sm_Instance) != null);
		NCutGuiStepGui talk = (NCutGuiStepGui)stepGui.GetValue(NCutSceneDirector.sm_Instance);
		Frames.RunUntil(() => talk.m_Text.text == "Wake up ");
		Assert.True(NCutSceneDirector.sm_Instance.IsPlaying());
		// The step's sync is a Cinema Director timeline: its spawn event shows the title GUI one second in.
		Frames.RunUntil(() => GameObject.Find("NCutTitleGui(Clone)") != null);
		talk.OnClick_SkipText();
		Frames.RunUntil(() => talk.m_Text.text == "The gate is open ");

		// The skip (the yes of its question) ends the cut scene: the stage starts again, into the game loading.
		NSceneCutSceneRootGui.sm_Instance.EndCut();
		Assert.False(NCutSceneDirector.sm_Instance.IsPlaying());
		Assert.Equal(NTryGameData.NTryGameState.TryGameState_Game, NStageInstance.sm_Instance.TryGameData.m_TryGameState);
		Frames.RunUntil(() => gameLoading);
	}
}
