using UnityEngine;
using Xunit;

// A stage battle as the loading scene hands it over, through the game, deck and enemy managers to its result.
public class BattleFlowTests
{
	static NRealTurnGameManager sm_Game;

	static T Keep<T>() where T : Component
	{
		T manager = Frames.Spawn<T>();
		Object.DontDestroyOnLoad(manager.gameObject);
		return manager;
	}

	/// <summary>A one-wave adventure stage: the forced hero of slot 1 against a troop of one monster; the map holds the managers and spots.</summary>
	static void Stage(GameServerFake server, int heroAd, int monsterAd, NWavePurpose purpose = NWavePurpose.Eliminate)
	{
		Arena.Start();
		sm_Game = null;
		// The lasting managers outlive the scene change, as the game's own start leaves them.
		Object.DontDestroyOnLoad(NDataManager.sm_Instance.gameObject);
		Object.DontDestroyOnLoad(NCardTroopInven.sm_Instance.gameObject);
		NSession session = Keep<NSession>();
		session.Set_UDW_Gameserver(server.Url);
		Keep<AssetLoader>().m_TotalPackage = true;
		Keep<NUserInstance>();
		Keep<NGameOption>();
		Frames.PrefabFiles("Prefabs/Game/NPlayerPreFab");
		Keep<NConstants>().NPlayerPrefab = (GameObject)Resources.Load("Prefabs/Game/NPlayerPreFab", typeof(GameObject));

		Arena.Unit(1, NTeamFlag.User, heroAd, 0);
		Arena.Unit(2, NTeamFlag.Enemy, monsterAd, 0);
		Arena.Table<NTroopData>("m_TroopDataMap")[70] = new NTroopData { m_TroopIndex = 70, m_CardListId0 = 2 };
		Arena.Table<string>("m_StringDataMap")[31] = "bundle/scene/map/sceneBattle01.unity";
		NStageInstance stage = Keep<NStageInstance>();
		stage.TryGameData.TryStageData = new NStageData
		{
			m_StageIndex = 101, m_GameMode = NGameMode.Adventure, m_StageScenePath0 = 31, m_StageLevel = 1,
			m_SpawnWaveTroop0 = new NSpawnTroopData { m_WavePurpose = purpose, m_Troop0 = 70 },
			m_OverrideDeck0 = new NOverrideDeck { m_CardIndex = 1, m_SlotPostion = 1, m_Level = 1 },
		};

		UnityEngine.SceneManagement.SceneManager.RegisterScene("sceneBattle01", () =>
		{
			GameObject[] spots = { new GameObject("Spot0"), new GameObject("Spot1") };
			spots[1].transform.position = new Vector3(0f, 0f, 4f);
			sm_Game = new GameObject("Game").AddComponent<NRealTurnGameManager>();
			sm_Game.m_GameState = NGameState.NGameState_GameBegin;
			sm_Game.m_MainCamera = new GameObject("Camera").AddComponent<NMainCamera>();
			new GameObject("Deck").AddComponent<NRealTurnDeckManager>().m_SpawnSpotList = spots;
			GameObject enemySpot = new GameObject("EnemySpot0");
			enemySpot.transform.position = new Vector3(0f, 0f, 8f);
			new GameObject("Enemy").AddComponent<NRealTurnEnemyManager>().m_SpawnSpotList = new GameObject[] { enemySpot };
		});
		Frames.Spawn<NLoadingManager>();
	}

	[Fact]
	public void BothTeamsEnterAtTheirSpotsAndKillingTheWaveClearsTheStage()
	{
		using (GameServerFake server = new GameServerFake())
		{
			Stage(server, 5000, 1);
			Frames.RunUntil(() => sm_Game != null && sm_Game.m_GameState == NGameState.NGameState_BattleBegin, 60);
			NPlayer hero = NDeckManager.sm_Instance.m_PlayerList[0].m_Player, monster = NEnemyManager.sm_Instance.m_PlayerList[0].m_Player;
			Assert.Single(NDeckManager.sm_Instance.m_PlayerList);
			Assert.Single(NEnemyManager.sm_Instance.m_PlayerList);
			Assert.Equal(2, monster.CardInst.CardData.m_CardIndex);
			// The deck enters at its camp (spot 0 of its list; spot 1 is where it fights wave 0), slot 1 of the front line;
			// the troop at spot 0 of the enemy's list, turned to face the deck.
			Assert.Equal(new Vector3(-2f, 0f, 0f), hero.transform.position);
			Assert.Equal(new Vector3(2f, 0f, 8f), monster.transform.position);

			// The hero's blow lands as a skill of its AI does; the enemy manager sees the last wave wiped out.
			hero.ApplySkill(monster, Arena.Skill(NDamageType.Ad, 0, 1f), Vector3.zero);
			Frames.RunUntil(() => sm_Game.m_GameState == NGameState.NGameState_GameClearWait);
			Frames.RunUntil(() => server.Request("AdventureClear") != null, 60);
			Assert.Equal(1, NEnemyManager.sm_Instance.DeckTotalKill);
			Assert.Equal(101, (int)server.Request("AdventureClear")["result"]["stageIndex"]);
			Assert.Equal((int)NGameResult.CLEAR, (int)server.Request("AdventureClear")["result"]["result"]);
		}
	}

	[Fact]
	public void ADeckWipedOutLosesTheStage()
	{
		using (GameServerFake server = new GameServerFake())
		{
			Stage(server, 1, 5000);
			Frames.RunUntil(() => sm_Game != null && sm_Game.m_GameState == NGameState.NGameState_BattleBegin, 60);
			NPlayer hero = NDeckManager.sm_Instance.m_PlayerList[0].m_Player, monster = NEnemyManager.sm_Instance.m_PlayerList[0].m_Player;

			monster.ApplySkill(hero, Arena.Skill(NDamageType.Ad, 0, 1f), Vector3.zero);
			Frames.RunUntil(() => sm_Game.m_GameState == NGameState.NGameState_GameOverWait);
			Frames.RunUntil(() => server.Request("AdventureClear") != null, 60);
			Assert.Equal(NGameState.NGameState_GameOver, sm_Game.m_GameState);
			Assert.Equal((int)NGameResult.FAIL, (int)server.Request("AdventureClear")["result"]["result"]);
			Assert.Equal(0, NEnemyManager.sm_Instance.DeckTotalKill);
		}
	}

	// A Protect wave (its purpose value names card group 0, the hero's): the deck does not lose while the hero lives.
	[Fact]
	public void AProtectWaveGoesOnWhileTheProtectedHeroLives()
	{
		using (GameServerFake server = new GameServerFake())
		{
			Stage(server, 5000, 1, NWavePurpose.Protect);
			Frames.RunUntil(() => sm_Game != null && sm_Game.m_GameState == NGameState.NGameState_BattleBegin, 60);
			NPlayer hero = NDeckManager.sm_Instance.m_PlayerList[0].m_Player, monster = NEnemyManager.sm_Instance.m_PlayerList[0].m_Player;
			EngineLoop.RunFrame();
			Assert.Equal(NGameState.NGameState_BattleBegin, sm_Game.m_GameState);

			hero.ApplySkill(monster, Arena.Skill(NDamageType.Ad, 0, 1f), Vector3.zero);
			Frames.RunUntil(() => server.Request("AdventureClear") != null, 60);
			Assert.Equal((int)NGameResult.CLEAR, (int)server.Request("AdventureClear")["result"]["result"]);
		}
	}
}
