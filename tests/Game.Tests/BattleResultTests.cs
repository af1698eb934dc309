/*
 * Runs the one-wave adventure stage of BattleFlowTests to a win and checks what the AdventureClear
 * reply changes. Stage fills the arena tables and keeps the managers across the scene load with
 * DontDestroyOnLoad. It registers a sceneBattle01 builder that creates the game, deck and enemy
 * managers with their spawn spots and publishes the game manager in sm_Game, then spawns the
 * loading manager. Each test registers its reply, polls sm_Game until the battle begins, lands one
 * hero blow on the only monster and waits for the reward panel.
 */
using UnityEngine;
using Xunit;

// The result of a won adventure stage, from the AdventureClear reply through the reward panel and back to the adventure.
public class BattleResultTests
{
	/// <summary>
	/// Set by the scene builder and reset to null in Stage, so the polls never see a manager left
	/// from an earlier test.
	/// </summary>
	static NRealTurnGameManager sm_Game;

	/// <summary>
	/// A Single-mode scene load destroys every root object not marked DontDestroyOnLoad, so
	/// managers made before the load must be kept this way to reach the battle.
	/// </summary>
	static T Keep<T>() where T : Component
	{
		T manager = Frames.Spawn<T>();
		Object.DontDestroyOnLoad(manager.gameObject);
		return manager;
	}

	/// <summary>BattleFlowTests' one-wave stage 101 (chapter 1); stage 102 opens chapter 2 of the same unlocked world.</summary>
	static void Stage(GameServerFake server)
	{
		Arena.Start();
		sm_Game = null;
		Object.DontDestroyOnLoad(NDataManager.sm_Instance.gameObject);
		Object.DontDestroyOnLoad(NCardTroopInven.sm_Instance.gameObject);
		NSession session = Keep<NSession>();
		session.Set_UDW_Gameserver(server.Url);
		Keep<AssetLoader>().m_TotalPackage = true;
		Keep<NUserInstance>();
		Keep<NGameOption>();
		Frames.PrefabFiles("Prefabs/Game/NPlayerPreFab");
		Keep<NConstants>().NPlayerPrefab = (GameObject)Resources.Load("Prefabs/Game/NPlayerPreFab", typeof(GameObject));
		Frames.PrefabFiles("bundle/gui/ingame/NPanelRewardGuiPreFab");

		Arena.Unit(1, NTeamFlag.User, 5000, 0);
		Arena.Unit(2, NTeamFlag.Enemy, 1, 0);
		// Wave 0 of the stage spawns troop 70, whose only card, 2, is the enemy unit made above.
		Arena.Table<NTroopData>("m_TroopDataMap")[70] = new NTroopData { m_TroopIndex = 70, m_CardListId0 = 2 };
		// Scene path 31 is the one m_StageScenePath0 names; its file name without folder and
		// extension is the name the builder below is registered under.
		Arena.Table<string>("m_StringDataMap")[31] = "bundle/scene/map/sceneBattle01.unity";
		Arena.Table<NWorldData>("m_WorldDataMap")[1] = new NWorldData { m_WorldIndex = 1 };
		NStageData stage = new NStageData
		{
			m_StageIndex = 101, m_GameMode = NGameMode.Adventure, m_StageScenePath0 = 31, m_StageLevel = 1, m_World = NAdvStageDepth.World1, m_Chapter = 1,
			m_SpawnWaveTroop0 = new NSpawnTroopData { m_WavePurpose = NWavePurpose.Eliminate, m_Troop0 = 70 },
			m_OverrideDeck0 = new NOverrideDeck { m_CardIndex = 1, m_SlotPostion = 1, m_Level = 1 },
		};
		Arena.Table<NStageData>("m_StageDataMap")[101] = stage;
		// Stage 102, chapter 2 of the same world, is what clearing 101 opens: LastAdvStage becomes
		// 102 and LastChapter 2.
		Arena.Table<NStageData>("m_StageDataMap")[102] = new NStageData { m_StageIndex = 102, m_GameMode = NGameMode.Adventure, m_World = NAdvStageDepth.World1, m_Chapter = 2 };
		// The same NStageData object is the stage being tried, so a later change to it, such as
		// the second test's reward id, still reaches the battle.
		Keep<NStageInstance>().TryGameData.TryStageData = stage;

		UnityEngine.SceneManagement.SceneManager.RegisterScene("sceneBattle01", () =>
		{
			GameObject[] spots = { new GameObject("Spot0"), new GameObject("Spot1") };
			spots[1].transform.position = new Vector3(0f, 0f, 4f);
			sm_Game = new GameObject("Game").AddComponent<NRealTurnGameManager>();
			sm_Game.m_GameState = NGameState.NGameState_GameBegin;
			sm_Game.m_MainCamera = new GameObject("Camera").AddComponent<NMainCamera>();
			new GameObject("Root").AddComponent<NSceneGameRootGui>().m_GameStepGroup = new GameObject("Steps");
			new GameObject("Deck").AddComponent<NRealTurnDeckManager>().m_SpawnSpotList = spots;
			GameObject enemySpot = new GameObject("EnemySpot0");
			enemySpot.transform.position = new Vector3(0f, 0f, 8f);
			new GameObject("Enemy").AddComponent<NRealTurnEnemyManager>().m_SpawnSpotList = new GameObject[] { enemySpot };
		});
		// Spawned last, once the builder and the stage data are in place, so that it starts the
		// load.
		Frames.Spawn<NLoadingManager>();
	}

	[Fact]
	public void AWonStageGivesItsRewardsOpensTheNextChapterAndLeavesForTheAdventure()
	{
		using (GameServerFake server = new GameServerFake())
		{
			// From this reply the test expects gold to be set to FinalCount, 1300, while the panel
			// shows RewardCount 300. The 40 account exp is added to the 60 set below, giving 100,
			// and card 50's exp is replaced by 250, up from 10.
			server.On("AdventureClear", req => new
			{
				adv_progress = 101,
				game_result = new
				{
					reward_data_list = new object[]
					{
						new { RewardWay = (int)NRewardWay.Clear, RewardReposit = (int)NRewardReposit.GoldInven, RewardCount = 300, FinalCount = 1300 },
						new { RewardWay = (int)NRewardWay.Clear, RewardReposit = (int)NRewardReposit.AccountExpInven, RewardCount = 40 },
					},
				},
				cardInfoList = new[] { new { card_seq = 50, card_index = 1, card_exp = 250 } },
			});
			Stage(server);
			NUserInstance.sm_Instance.UserExp = 60;
			// A hero of the player's troop whose exp the reply raises.
			NCardInstance card = new NCardInstance(new NCardInfo { card_seq = 50, card_index = 1, card_exp = 10 });
			// Joined to the troop so that the reply's card_seq 50 finds this card.
			NCardTroopInven.sm_Instance.TroopDic.TroopJoin(card);
			Frames.RunUntil(() => sm_Game != null && sm_Game.m_GameState == NGameState.NGameState_BattleBegin, 60);
			NPlayer hero = NDeckManager.sm_Instance.m_PlayerList[0].m_Player, monster = NEnemyManager.sm_Instance.m_PlayerList[0].m_Player;
			hero.ApplySkill(monster, Arena.Skill(NDamageType.Ad, 0, 1f), Vector3.zero);

			// The reply is applied, the clear panel holds, then the reward panel opens.
			Frames.RunUntil(() => NPanelRewardGui.sm_Instance != null, 60);
			EngineLoop.RunFrame();
			NUserInstance user = NUserInstance.sm_Instance;
			Assert.Equal(1300, user.Gold);
			Assert.Equal(100u, user.UserExp);
			Assert.Equal(250, card.m_CardExp);
			// The client sends the star count it earned; it must be non-zero and is stored as
			// stage 101's clear star.
			byte star = server.Request("AdventureClear")["star"].ToObject<byte>();
			Assert.NotEqual(0, star);
			Assert.Equal(star, user.GetStageClearStar(101));
			Assert.Equal(101, user.GetStageDepth(NStageDepth.Adventure));
			Assert.Equal(102, user.LastAdvStage);
			Assert.Equal(2, user.LastChapter);
			Assert.True(NStageInstance.sm_Instance.ResultGameData.m_IsFistClear);
			Assert.Equal(300, NPanelRewardGui.sm_Instance.m_InTotalGold.Number);
			Assert.Equal(40, NPanelRewardGui.sm_Instance.m_AddUserExp.Number);

			// Leaving by the adventure button goes back to the adventure through the lobby loading scene.
			NPanelRewardGui.sm_Instance.m_ButtonContainer.OnClick_AdventrueWorld();
			Assert.Equal(NSceneStage.SceneStage_LobbyLoading, NSession.sm_Session.ToSceneStage);
			Assert.Equal(NSceneStage.SceneStage_Aventure, NSession.sm_Session.ToSubSceneStage);
		}
	}

	// A first-clear ruby reward whose stage holds no first-clear rule for rubies is shown whole in the reward grid.
	[Fact]
	public void AFirstClearRewardWithoutAStageRuleIsShownInTheRewardGrid()
	{
		using (GameServerFake server = new GameServerFake())
		{
			server.On("AdventureClear", req => new
			{
				adv_progress = 101,
				game_result = new
				{
					reward_data_list = new object[]
					{
						new { RewardWay = (int)NRewardWay.First, RewardReposit = (int)NRewardReposit.RubyInven, RewardCount = 5, FinalCount = 305 },
					},
				},
			});
			Stage(server);
			// An empty reward entry 901 is made the stage's reward data after Stage and before the
			// battle, so no first-clear rule covers the ruby reward.
			Arena.Table<NRewardData>("m_RewardDataMap")[901] = new NRewardData();
			NStageInstance.sm_Instance.TryGameData.TryStageData.m_RewardDataId = 901;
			Frames.RunUntil(() => sm_Game != null && sm_Game.m_GameState == NGameState.NGameState_BattleBegin, 60);
			NPlayer hero = NDeckManager.sm_Instance.m_PlayerList[0].m_Player, monster = NEnemyManager.sm_Instance.m_PlayerList[0].m_Player;
			hero.ApplySkill(monster, Arena.Skill(NDamageType.Ad, 0, 1f), Vector3.zero);

			Frames.RunUntil(() => NPanelRewardGui.sm_Instance != null, 60);
			for (int i = 0; i < 5; i++)
				EngineLoop.RunFrame();
			Assert.Equal(1, NPanelRewardGui.sm_Instance.m_Grid.transform.childCount);
		}
	}
}
