/*
 * Runs a real adventure stage through the loading manager, fake game server and registered scene
 * hooks, then checks the screens that follow a win: a repeat round, the damage number and
 * statistic dialog, and the reward direction view. Stage sets up every table row, singleton and
 * prefab the start needs; Keep marks the managers to survive the scene load; and Blow deals the
 * deciding hit once the battle has begun. The remaining tests build the challenge result panel and
 * the challenge reward table straight from their prefabs, spawning only the singletons those
 * panels read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The battle result views: the reward panel's repeat play, the friendly match's result panel.
public class BattleViewTests
{
	static T Keep<T>() where T : Component
	{
		T manager = Frames.Spawn<T>();
		// DontDestroyOnLoad keeps the manager alive when the loading manager switches to the
		// battle scene.
		Object.DontDestroyOnLoad(manager.gameObject);
		return manager;
	}

	/// <summary>BattleResultTests' one-wave stage 101 (chapter 1, slot 1): the forced hero of slot 1 against one monster.</summary>
	static NRepeatGameInven Stage(GameServerFake server)
	{
		// The clear reply carries no rewards by default; a test can override it with its own
		// handler.
		server.On("AdventureClear", req => new { adv_progress = 101, game_result = new { reward_data_list = new object[0] } });
		server.On("AdventureStart", req => new { game_key = "adv-2" });
		Arena.Start();
		// The managers that Arena.Start spawns also need to survive the scene load.
		Object.DontDestroyOnLoad(NDataManager.sm_Instance.gameObject);
		Object.DontDestroyOnLoad(NCardTroopInven.sm_Instance.gameObject);
		Keep<NSession>().Set_UDW_Gameserver(server.Url);
		Keep<AssetLoader>().m_TotalPackage = true;
		Keep<NUserInstance>().Gold = 10000;
		Keep<NGameOption>();
		Frames.PrefabFiles("Prefabs/Game/NPlayerPreFab", "bundle/gui/ingame/NPanelRewardGuiPreFab", "bundle/gui/ingame/NPanelRewardDirectGui", "bundle/gui/ingame/NVitalNorDamagePreFab",
			"bundle/gui/ingame/NPanelBattleStatisticDlg", "bundle/gui/ingame/NBattleStatisticObjPreFab");
		// The player prefab is loaded from the prefab files registered just above it.
		Keep<NConstants>().NPlayerPrefab = (GameObject)Resources.Load("Prefabs/Game/NPlayerPreFab", typeof(GameObject));
		// Card 1 is the hero, with 5000 AD; card 2 is the enemy, with 1 AD and Arena's 1000 HP.
		Arena.Unit(1, NTeamFlag.User, 5000, 0);
		Arena.Unit(2, NTeamFlag.Enemy, 1, 0);
		// Troop 70 holds card 2 and is the single enemy troop of the stage's only wave.
		Arena.Table<NTroopData>("m_TroopDataMap")[70] = new NTroopData { m_TroopIndex = 70, m_CardListId0 = 2 };
		Arena.Table<string>("m_StringDataMap")[31] = "bundle/scene/map/sceneBattle01.unity";
		Arena.Table<NWorldData>("m_WorldDataMap")[1] = new NWorldData { m_WorldIndex = 1 };
		NStageData stage = new NStageData
		{
			m_StageIndex = 101, m_GameMode = NGameMode.Adventure, m_StageScenePath0 = 31, m_StageLevel = 1, m_World = NAdvStageDepth.World1, m_Chapter = 1, m_Slot = 1,
			m_SpawnWaveTroop0 = new NSpawnTroopData { m_WavePurpose = NWavePurpose.Eliminate, m_Troop0 = 70 },
			m_OverrideDeck0 = new NOverrideDeck { m_CardIndex = 1, m_SlotPostion = 1, m_Level = 1 },
		};
		Arena.Table<NStageData>("m_StageDataMap")[101] = stage;
		// the wealth caps a start checks
		foreach (NItemType type in new[] { NItemType.Gold, NItemType.Ruby, NItemType.Honor })
			Arena.Table<NItemData>("m_ItemDataMap")[(int)type + 9000] = new NItemData { m_ItemType = type, m_ItemCountMax = 1000000 };
		NChapterData chapter = new NChapterData { m_ChapterIndex = 1, m_Chapter = 1 };
		chapter.m_StageList[0] = new List<NStageData> { stage };
		Arena.Table<NChapterData>("m_ChapterDataMap")[1] = chapter;
		Keep<NStageInstance>().TryGameData.TryStageData = stage;
		// Card 1, as seq 50, joins base troop 1 in slot 1, which matches the override deck's slot.
		NCardTroopInven.sm_Instance.TroopDic.TroopJoin(new NCardInstance(new NCardInfo { card_seq = 50, card_index = 1,
			card_troop_info = new List<NetCardTroopInfo> { new NetCardTroopInfo { troop_type = TroopType.Troop_Base, troop_no = NTroopsNo.TroopsNo_1, troop_slot = 1 } } }));

		NRealTurnGameManager game = null;
		// Builds the scene's contents when the loading manager opens sceneBattle01: two deck spots
		// at z 0 and z 4, one enemy spot at z 8, and the game manager in the game-begin state.
		UnityEngine.SceneManagement.SceneManager.RegisterScene("sceneBattle01", () =>
		{
			GameObject[] spots = { new GameObject("Spot0"), new GameObject("Spot1") };
			spots[1].transform.position = new Vector3(0f, 0f, 4f);
			game = new GameObject("Game").AddComponent<NRealTurnGameManager>();
			game.m_GameState = NGameState.NGameState_GameBegin;
			game.m_MainCamera = new GameObject("Camera").AddComponent<NMainCamera>();
			game.m_UiCam = new GameObject("UI Camera");
			new GameObject("Root").AddComponent<NSceneGameRootGui>().m_GameStepGroup = new GameObject("Steps");
			new GameObject("Deck").AddComponent<NRealTurnDeckManager>().m_SpawnSpotList = spots;
			GameObject enemySpot = new GameObject("EnemySpot0");
			enemySpot.transform.position = new Vector3(0f, 0f, 8f);
			new GameObject("Enemy").AddComponent<NRealTurnEnemyManager>().m_SpawnSpotList = new GameObject[] { enemySpot };
		});
		NRepeatGameInven repeat = Keep<NRepeatGameInven>();
		Frames.Spawn<NLoadingManager>();
		// Returns only after the game reaches battle begin, since skills landed before that are
		// refused; the wait is bounded by 60.
		Frames.RunUntil(() => game != null && game.m_GameState == NGameState.NGameState_BattleBegin, 60);
		return repeat;
	}

	static void Blow()
	{
		// A skill with 0 damage and an AD factor of 1 carries the hero's 5000 AD against the
		// enemy's 1000 HP.
		NDeckManager.sm_Instance.m_PlayerList[0].m_Player.ApplySkill(NEnemyManager.sm_Instance.m_PlayerList[0].m_Player, Arena.Skill(NDamageType.Ad, 0, 1f), Vector3.zero);
	}

	[Fact]
	public void TheRepeatPlayStartsASecondRoundFromTheRewardPanel()
	{
		using (GameServerFake server = new GameServerFake())
		{
			NRepeatGameInven repeat = Stage(server);
			// the repeat the adventure's continue dialog sets up
			repeat.SetRepeatGame(NGameMode.Adventure);
			repeat.AddStopOption(NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount, 5);
			Blow();

			// A second AdventureStart request after the clear shows that the next round began, and
			// it names the same stage.
			Frames.RunUntil(() => server.Request("AdventureStart") != null, 40);
			Assert.Equal(101, (int)server.Request("AdventureStart")["stage_index"]);
			Assert.True(repeat.IsRepeatGame(NGameMode.Adventure));
		}
	}

	[Fact]
	public void ABlowShowsItsDamageNumberAndTheStatisticDialogShowsTheCountedDamage()
	{
		using (GameServerFake server = new GameServerFake())
		{
			Stage(server);
			Blow();
			NGameDamageGui number = NGameManager.sm_GameManager.m_UiCam.GetComponentInChildren<NGameDamageGui>();
			// The damage shown must equal the attack damage tallied in the hero's deck state,
			// which must be above 0.
			int dealt = NDeckManager.sm_Instance.m_PlayerList[0].m_AttAd;
			Assert.True(dealt > 0);
			Assert.Equal(dealt.ToString(), number.m_TxDamage.text);

			Frames.RunUntil(() => NPanelRewardGui.sm_Instance != null, 60);
			NPanelRewardGui.sm_Instance.GetComponentsInChildren<UIButton>(true).First(b => b.name == "Statistic").OnClick();
			// One frame lets the statistic dialog fill its grid before its row is read.
			EngineLoop.RunFrame();
			NBattleStatisticObjGui row = NPanelBattleStatisticDlg.sm_Instance.mGrid.GetComponentInChildren<NBattleStatisticObjGui>();
			Assert.Equal(dealt.ToString(), row.m_TxValue.text);
		}
	}

	// Dropped gold followed only by diamonds: the reward view holds the gold on its next button.
	[Fact]
	public void DroppedGoldBeforeDiamondsWaitsOnTheNextButton()
	{
		using (GameServerFake server = new GameServerFake())
		{
			Stage(server);
			// Replaces the default clear reply with two reward rows; its counts and reposit codes
			// are given as the server would send them.
			server.On("AdventureClear", req => new { adv_progress = 101, game_result = new { reward_data_list = new object[] {
				new { RewardWay = 4, RewardReposit = 3, RewardIndex = 0, RewardCount = 150, FinalCount = 10150 },
				new { RewardWay = 4, RewardReposit = 7, RewardIndex = 0, RewardCount = 5, FinalCount = 5 } } } });
			Blow();

			Frames.RunUntil(() => NPanelRewardGui.sm_Instance != null, 60);
			NPanelRewardGui.sm_Instance.GetComponentsInChildren<UIButton>(true).First(b => b.name == "Next").OnClick();
			Frames.RunUntil(() => NGameRewardDirectGui.sm_Instance != null);
			// Waits 3 seconds of real time so that the reward direction can play up to the gold
			// before the panel is checked.
			System.DateTime shown = System.DateTime.UtcNow.AddSeconds(3);
			Frames.RunUntil(() => System.DateTime.UtcNow > shown);
			Assert.True(NGameRewardDirectGui.sm_Instance.m_GoldRenderObj.activeSelf);
			Assert.True(NGameRewardDirectGui.sm_Instance.m_NextSignalButtonObj.activeSelf);
			// The gold and the next-signal button are shown while the ordinary button container is
			// hidden.
			Assert.False(NGameRewardDirectGui.sm_Instance.m_ButtonContainer.gameObject.activeSelf);
		}
	}

	[Fact]
	public void AFriendlyMatchsResultShowsNoHonorGain()
	{
		Frames.Reset();
		Frames.Spawn<NConstants>();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NSession>();
		// Honor starts at 100, so the panel's honor text shows that value.
		Frames.Spawn<NUserInstance>().Honor = 100;
		Frames.Spawn<NStageInstance>().TryGameData.TryStageData = new NStageData { m_StageIndex = 5007, m_GameMode = NGameMode.PvPFriend };
		// the friendly match ends by the player's retreat; no reply carries honor
		Frames.Spawn<NRealTurnGameManager>().OnGameExitGame();

		Frames.PrefabFiles("bundle/gui/challenge/NPanelChallengeRewardGuiPreFab");
		GameObject panel = (GameObject)Object.Instantiate(Resources.Load("bundle/gui/challenge/NPanelChallengeRewardGuiPreFab", typeof(GameObject)));
		NPanelChallengerRewardGui gui = panel.GetComponent<NPanelChallengerRewardGui>();
		gui.Set_RewardHonorGui();
		// 100 followed by a gain of +0 inside the panel's color markup.
		Assert.Equal("100([00FF00FF]+0)", gui.m_HonorPoint.text);
	}

	// no challenge inventory: the result screen shows a streak of 0 and goes on to the honor gain
	[Fact]
	public void AResultWithNoChallengeInventoryStillShowsTheStreakAndHonor()
	{
		Frames.Reset();
		Frames.Spawn<NConstants>();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NSession>();
		Frames.Spawn<NUserInstance>().Honor = 100;
		Frames.Spawn<NStageInstance>().TryGameData.TryStageData = new NStageData { m_StageIndex = 5007, m_GameMode = NGameMode.PvPFriend };
		Frames.Spawn<NRealTurnGameManager>().OnGameExitGame();
		// No challenge inventory is spawned here, so the panel has to do without one.
		Frames.Spawn<NAudioManager>();

		Frames.PrefabFiles("bundle/gui/challenge/NPanelChallengeRewardGuiPreFab");
		GameObject panel = (GameObject)Object.Instantiate(Resources.Load("bundle/gui/challenge/NPanelChallengeRewardGuiPreFab", typeof(GameObject)));
		// One frame runs the panel's own start, which fills the streak and honor texts without an
		// explicit call.
		EngineLoop.RunFrame();
		NPanelChallengerRewardGui gui = panel.GetComponent<NPanelChallengerRewardGui>();
		Assert.Equal("0", gui.m_PvpSerialWin.text);
		Assert.Equal("100([00FF00FF]+0)", gui.m_HonorPoint.text);
	}

	[Fact]
	public void TheChallengeScreensRewardTableListsEachTabsRewards()
	{
		Frames.Reset();
		Frames.Spawn<NConstants>();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NSession>();
		Frames.Spawn<NUserInstance>();
		Frames.Spawn<AssetLoader>().m_TotalPackage = true;
		Frames.PrefabFiles("bundle/gui/pvp/NSceneChallengeRootGuiPreFab", "bundle/gui/challenge/NPanelChallengeRewardTableDlgPreFab", "bundle/gui/challenge/NChallengeRewardObjPreFab");
		// Three PvP reward rows: two rank rewards, for rank 1 and ranks 2 to 100, and one
		// first-win reward with a point minimum of 100.
		NDataManager.sm_Instance.DATA_REWARD_PVP_MAP[1] = new NRewardPvpData { m_Index = 1, m_RewardType = (int)ResultRewardType.Top10, m_RankMin = 1, m_RankMax = 1 };
		NDataManager.sm_Instance.DATA_REWARD_PVP_MAP[2] = new NRewardPvpData { m_Index = 2, m_RewardType = (int)ResultRewardType.Top100, m_RankMin = 2, m_RankMax = 100 };
		NDataManager.sm_Instance.DATA_REWARD_PVP_MAP[3] = new NRewardPvpData { m_Index = 3, m_RewardType = (int)ResultRewardType.FirstWin, m_PointMin = 100 };
		Frames.Spawn<NChallengeManager>();
		GameObject root = (GameObject)Object.Instantiate(Resources.Load("bundle/gui/pvp/NSceneChallengeRootGuiPreFab", typeof(GameObject)));
		EngineLoop.RunFrame();

		root.GetComponentsInChildren<UIButton>(true).First(b => b.name == "RewardTable").OnClick();
		// The first tab's grid shows the two rank rewards; the wait ends when both rows exist.
		Frames.RunUntil(() => NPanelChallengeRewardTableDlg.sm_Instance != null && NPanelChallengeRewardTableDlg.sm_Instance.m_Grids[0].GetComponentsInChildren<NChallengeRewardObjectGui>().Length == 2);
		NPanelChallengeRewardTableDlg table = NPanelChallengeRewardTableDlg.sm_Instance;
		// Switching to the second tab shows only the first-win row, whose minimum is 100 points.
		table.m_Toggles[1].OnClick();
		Frames.RunUntil(() => table.m_Grids[1].GetComponentsInChildren<NChallengeRewardObjectGui>().Length == 1);
		Assert.Equal(100u, table.m_Grids[1].GetComponentInChildren<NChallengeRewardObjectGui>().RewardData.m_PointMin);
	}
}
