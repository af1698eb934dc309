using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The daily dungeon as the program joins it: the lobby loads the daily scene, its manager asks DailyDungeonInfo
// and the screen picks today's dungeon; another day and a difficulty chosen on the screen open the start dialog, whose
// start sends DailyDungeonStart and hands over to the battle loading scene.
public class DailyStageTests
{
	[Fact]
	public void EnteringTheDailyDungeonPicksTodayAndAChosenDayAndDifficultyStartTheBattleLoading()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			GameObject keep = new GameObject("Managers");
			keep.AddComponent<NDontDestroy>();
			keep.AddComponent<AssetLoader>().m_TotalPackage = true;
			foreach (Type t in new[] { typeof(NConstants), typeof(NDataManager), typeof(NStageInstance), typeof(NCardTroopInven), typeof(NSession), typeof(NUserInstance) })
				keep.AddComponent(t);
			new GameObject("UI Camera").AddComponent<NDontDestroy>();
			NSession.sm_Session.Set_UDW_Gameserver(server.Url);
			Frames.PrefabFiles("Prefabs/UI/Etc/NScreenFadeGuiPreFab");
			EngineLoop.RunFrame();

			// Today's dungeon and tomorrow's, each with an Easy and an Epic stage.
			DayOfWeek today = NSession.sm_Session.GetServerTimeNow().DayOfWeek;
			DayOfWeek tomorrow = (DayOfWeek)(((int)today + 1) % 7);
			Func<int, DayOfWeek, NDailyDungeonData> day = (first, week) => new NDailyDungeonData { id = first, DayOfWeek = week, stageData = new List<NDailyDungeonStageData> {
				new NDailyDungeonStageData { difficulty = NLevelOfDifficulty.Easy, stageId = first },
				new NDailyDungeonStageData { difficulty = NLevelOfDifficulty.Epic, stageId = first + 2 } } };
			NDailyDungeonData todayData = day(700, today), tomorrowData = day(710, tomorrow);
			NDataManager.sm_Instance.DATA_DAILY_DUNGEON_LIST.AddRange(new[] { tomorrowData, todayData });
			foreach (int id in new[] { 700, 702, 710, 712 })
				Arena.Table<NStageData>("m_StageDataMap")[id] = new NStageData { m_StageIndex = id, m_LevelOfDifficulty = id % 10 == 2 ? NLevelOfDifficulty.Epic : NLevelOfDifficulty.Easy, m_GameMode = NGameMode.DailyDungeon };
			NDataManager.sm_Instance.DATA_ITEM_MAP[1] = new NItemData { m_ItemIndex = 1, m_ItemType = NItemType.Gold, m_ItemCountMax = 1000 };
			NDataManager.sm_Instance.DATA_ITEM_MAP[2] = new NItemData { m_ItemIndex = 2, m_ItemType = NItemType.Ruby, m_ItemCountMax = 1000 };
			NDataManager.sm_Instance.DATA_CARD_MAP[1] = new NCardData { m_CardIndex = 1, m_InitGrade = 1, m_EnhanceAmp = 1 };
			NetCardTroopInfo place = new NetCardTroopInfo { troop_type = TroopType.Troop_Base, troop_no = NTroopsNo.TroopsNo_1, troop_slot = 1 };
			NCardTroopInven.sm_Instance.TroopDic.PlacementCard(new NetCardInfo { card_seq = 50, card_index = 1, card_troop_info = new List<NetCardTroopInfo> { place } });

			// The daily scene as its prefab lays it out: two day objects, four difficulty toggles; the start dialog's file.
			Func<string, GameObject> child = name => new GameObject(name);
			Frames.PrefabFiles("bundle/gui/daily/NStartDailyGameDlgPreFab");
			bool battleLoading = false;
			SceneManager.RegisterScene("sceneDailyDungeon", () =>
			{
				NSceneDailyDungeonRootGui root = new GameObject("DailyRoot").AddComponent<NSceneDailyDungeonRootGui>();
				root.m_DailyObjectList = new NDailyObjectGui[2];
				for (int i = 0; i < 2; ++i)
				{
					root.m_DailyObjectList[i] = new GameObject("Day" + i).AddComponent<NDailyObjectGui>();
					root.m_DailyObjectList[i].m_spSelect = child("Select");
					root.m_DailyObjectList[i].m_objLock = child("Lock");
				}
				root.m_TogglesDifficultySelect = new UIToggle[4];
				for (int i = 0; i < 4; ++i)
					root.m_TogglesDifficultySelect[i] = new GameObject("Difficulty" + i).AddComponent<UIToggle>();
				root.m_BossMonster = new NUpdateCardInstInfo[0];
				root.m_spRewardGolds = new UISprite[0];
				new GameObject("DailyManager").AddComponent<NDailyDungeonManager>();
			});
			SceneManager.RegisterScene("sceneLoading", () => battleLoading = true);
			server.On("DailyDungeonInfo", req => new { CanFreeStart = false, DailyStartCount = 1 });
			server.On("DailyDungeonStart", req => new { GameKey = "daily-1" });

			// The lobby's daily button; the info answer picks today's dungeon on the screen.
			Frames.Spawn<NLobbyManager>();
			EngineLoop.RunFrame();
			NLobbyManager.sm_Instance.ChangeToDaily();
			Frames.RunUntil(() => NDailyDungeonManager.sm_Instance != null && NDailyDungeonManager.sm_Instance.PlayCount == 1);

			NDailyDungeonManager manager = NDailyDungeonManager.sm_Instance;
			NSceneDailyDungeonRootGui screen = NSceneDailyDungeonRootGui.sm_Instance;
			Assert.Equal(NSceneStage.SceneStage_Daily, NSession.sm_Session.CurrentStage);
			Assert.Same(todayData, manager.SendData.m_selectDaily);
			Assert.True(screen.m_DailyObjectList[1].m_spSelect.activeSelf);
			Assert.False(screen.m_DailyObjectList[0].m_spSelect.activeSelf);

			// Tomorrow's dungeon at Epic opens the start dialog for its Epic stage.
			screen.m_DailyObjectList[0].OnClick_Daily();
			screen.m_TogglesDifficultySelect[2].value = true;
			screen.OnClick_SelectDifficulty(2);
			screen.OpenGameStartDlg();
			Assert.NotNull(NStartDailyGameDlg.sm_Instance);
			Assert.Equal(712, (int)NStartDailyGameDlg.sm_TryStageData.m_StageIndex);
			Assert.False(screen.m_DailyObjectList[1].m_spSelect.activeSelf);

			NStartDailyGameDlg.sm_Instance.OnClick_StartDailyGame();
			Frames.RunUntil(() => battleLoading);

			var start = server.Request("DailyDungeonStart");
			Assert.Equal(new[] { 712, (int)tomorrow, 2, 1 }, new[] { (int)start["StageIndex"], (int)start["dayOfWeek"], (int)start["difficultyType"], (int)start["select_troops_no"] });
			Assert.Equal("daily-1", NStageInstance.sm_Instance.TryGameData.m_GameKey);
		}
	}
}
