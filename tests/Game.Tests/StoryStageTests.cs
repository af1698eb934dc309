using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Story mode, as the program joins it: the lobby loads the story scene, its manager selects the user's last
// chapter, the chapter cover asks AdventureStoryInfo, the map's slot buttons show the stars, a slot opens the story
// dialog and its start sends AdventureStoryStart, which hands over to the battle loading scene.
public class StoryStageTests
{
	[Fact]
	public void EnteringTheStoryShowsTheChapterSlotsAndAChosenSlotStartsTheBattleLoading()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			GameObject keep = new GameObject("Managers");
			keep.AddComponent<NDontDestroy>();
			keep.AddComponent<AssetLoader>().m_TotalPackage = true;
			foreach (System.Type t in new[] { typeof(NConstants), typeof(NDataManager), typeof(NStageInstance), typeof(NCardTroopInven), typeof(NSession), typeof(NUserInstance), typeof(NStoryInven) })
				keep.AddComponent(t);
			new GameObject("UI Camera").AddComponent<NDontDestroy>();
			NSession.sm_Session.Set_UDW_Gameserver(server.Url);
			Frames.PrefabFiles("Prefabs/UI/Etc/NScreenFadeGuiPreFab");
			EngineLoop.RunFrame();

			// Story world 12, chapter 1: stage 81001 in slot 1 at the Normal difficulty, and its story.
			NStageData stage = new NStageData { m_StageIndex = 81001, m_World = NAdvStageDepth.WorldStory1, m_Chapter = 1, m_Slot = 1, m_LevelOfDifficulty = NLevelOfDifficulty.Normal, m_GameMode = NGameMode.Story };
			NChapterData chapter = new NChapterData { m_ChapterIndex = 1, m_Chapter = 1 };
			chapter.m_StageList[(int)NLevelOfDifficulty.Normal] = new List<NStageData> { stage };
			NWorldData world = new NWorldData { m_WorldIndex = (int)NAdvStageDepth.WorldStory1 };
			world.m_ChapterList.Add(chapter);
			Arena.Table<NWorldData>("m_WorldDataMap")[world.m_WorldIndex] = world;
			Arena.Table<NStageData>("m_StageDataMap")[81001] = stage;
			Arena.Table<NStoryData>("m_StoryDataMap")[81001] = new NStoryData { m_StoryIndex = 81001, m_Subject = "Story_First" };
			// The gold and ruby caps the start checks the stage's wealth against.
			NDataManager.sm_Instance.DATA_ITEM_MAP[1] = new NItemData { m_ItemIndex = 1, m_ItemType = NItemType.Gold, m_ItemCountMax = 1000 };
			NDataManager.sm_Instance.DATA_ITEM_MAP[2] = new NItemData { m_ItemIndex = 2, m_ItemType = NItemType.Ruby, m_ItemCountMax = 1000 };
			// No story world saved yet (a first visit): the screen takes the first story world.
			NUserInstance.sm_Instance.LastStoryChapter = 1;
			NUserInstance.sm_Instance.LastStoryLevelOfDifficulty = (int)NLevelOfDifficulty.Normal;
			NDataManager.sm_Instance.DATA_CARD_MAP[1] = new NCardData { m_CardIndex = 1, m_InitGrade = 1, m_EnhanceAmp = 1 };
			NetCardTroopInfo place = new NetCardTroopInfo { troop_type = TroopType.Troop_Base, troop_no = NTroopsNo.TroopsNo_1, troop_slot = 1 };
			NCardTroopInven.sm_Instance.TroopDic.PlacementCard(new NetCardInfo { card_seq = 50, card_index = 1, card_troop_info = new List<NetCardTroopInfo> { place } });

			// The story scene as its prefabs lay it out: the chapter map, the slot button and the dialog from their files; the cover.
			Frames.PrefabFiles("bundle/gui/story/NStoryChapterMap01", "bundle/gui/story/NStorySlotSelectGuiPreFab", "bundle/gui/story/NStoryInfomationDlg");
			bool battleLoading = false;
			SceneManager.RegisterScene("sceneStory", () =>
			{
				NSceneStoryRootGui root = new GameObject("StoryRoot").AddComponent<NSceneStoryRootGui>();
				root.m_ChapterPathList = new[] { "bundle/gui/story/NStoryChapterMap01.prefab" };
				root.m_SlotSelectGuiPrefab = (GameObject)Resources.Load("bundle/gui/story/NStorySlotSelectGuiPreFab", typeof(GameObject));
				root.m_WorldChapterChangePresentGu = new GameObject("Cover").AddComponent<NWorldChapterChangePresentGui>();
				TweenAlpha fade = root.m_WorldChapterChangePresentGu.gameObject.AddComponent<TweenAlpha>();
				fade.duration = 0.01f;
				fade.onFinished.Add(new EventDelegate(root.m_WorldChapterChangePresentGu, "OnNotify_EndOfVisible"));
				root.m_WorldChapterChangePresentGu.m_TwAlpha = fade;
				new GameObject("StoryManager").AddComponent<NStoryManager>();
			});
			SceneManager.RegisterScene("sceneLoading", () => battleLoading = true);
			server.On("AdventureStoryInfo", req => new { info = new { slot1 = 2 } });
			server.On("AdventureStoryStart", req => new { game_key = "story-1", CrystalCount = 7 });

			// The lobby's story button.
			Frames.Spawn<NLobbyManager>();
			EngineLoop.RunFrame();
			NLobbyManager.sm_Instance.ChangeToStory();
			Frames.RunUntil(() => NSceneStoryRootGui.sm_Instance != null && NSceneStoryRootGui.sm_Instance.FindSlotSelectGui(1) != null);

			Assert.Equal(NSceneStage.SceneStage_Story, NSession.sm_Session.CurrentStage);
			Assert.Equal(1, (int)server.Request("AdventureStoryInfo")["chapterIdx"]);
			NStorySlotSelectGui slot = NSceneStoryRootGui.sm_Instance.FindSlotSelectGui(1);
			Assert.Equal(81001, slot.StageIndex);
			Assert.Equal("[FFFF00]1 - 1", slot.m_SlotName.text);

			// Choosing the slot opens the story dialog; its start asks the server and hands over to the battle loading.
			slot.OnClick_SelectSlot();
			Assert.NotNull(NStoryInfomationDlg.sm_Instance);
			Assert.Equal(81001, NStoryInfomationDlg.sm_Instance.StoryData.m_StoryIndex);
			NStoryInfomationDlg.sm_Instance.OnClick_StartStory();
			Frames.RunUntil(() => battleLoading);

			Assert.Equal(81001, (int)server.Request("AdventureStoryStart")["stage_index"]);
			Assert.Equal("story-1", NStageInstance.sm_Instance.TryGameData.m_GameKey);
			Assert.Equal(7u, NUserInstance.sm_Instance.Crystal);
			Assert.Equal(1, NUserInstance.sm_Instance.LastStoryChapter);
		}
	}
}
