/*
 * Each test builds singletons through Start, registers fake server replies by command name, and
 * starts a request or coroutine. It runs frames until a visible change shows the reply was
 * applied, then checks the fields the server received and the stores that were filled. Chapter
 * adds the tables the code looks stages and chapters up in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

// Adventure campaign. Crystal (epic) dungeon. Story mode. Quest map.
public class AdventureTests
{
	/// <summary>
	/// The caller owns the returned server and must dispose it. The wait lets the spawn-time
	/// chapter info flag for [1, 0] be set before a test adds its own data.
	/// </summary>
	static GameServerFake Start()
	{
		Frames.Reset();
		GameServerFake server = new GameServerFake();
		Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
		Frames.Spawn<NConstants>();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NUserInstance>();
		Frames.Spawn<NAdventureInven>();
		Frames.Spawn<NCrystalInven>();
		Frames.RunUntil(() => NUserInstance.sm_Instance.m_Dirty_ChapterInfo[1, 0]);
		return server;
	}

	// A chapter with one stage per slot at the Normal difficulty, as the stage and chapter loaders link them.
	static void Chapter(int chapter, int stages)
	{
		NChapterData data = new NChapterData { m_ChapterIndex = chapter, m_Chapter = chapter };
		data.m_StageList[(int)NLevelOfDifficulty.Normal] = new List<NStageData>();
		for (int slot = 1; slot <= stages; slot++)
		{
			// The stage index is chapter * 100 + slot, so Chapter(2, 3) makes stages 201, 202 and
			// 203.
			NStageData stage = new NStageData { m_StageIndex = chapter * 100 + slot, m_Chapter = chapter, m_Slot = slot, m_LevelOfDifficulty = NLevelOfDifficulty.Normal };
			data.m_StageList[(int)NLevelOfDifficulty.Normal].Add(stage);
			NDataManager.sm_Instance.DATA_STAGE_MAP[stage.m_StageIndex] = stage;
		}
		// The chapter is registered after its stage list is filled, so any lookup by chapter sees
		// every slot.
		NDataManager.sm_Instance.GetChapterDataMap()[chapter] = data;
	}

	[Fact]
	public void ChapterInfoFillsStarsAndStarRewardsOnce()
	{
		using (GameServerFake server = Start())
		{
			Chapter(2, 3);
			// The clear_star list "3,2,0" is read in slot order, giving stages 201, 202 and 203
			// three, two and no stars.
			server.On("AdventureCrystalInfo", req => new { last_stage_index = 202, clear_star = "3,2,0", star_reward1 = true, epic_monster_charge = 40 });

			Assert.True(NUserInstance.sm_Instance.Request_AdventureCrystalInfo(2, NLevelOfDifficulty.Normal));
			// A second call for the same chapter and difficulty returns false, so only one request
			// goes out.
			Assert.False(NUserInstance.sm_Instance.Request_AdventureCrystalInfo(2, NLevelOfDifficulty.Normal));
			// The epic charge is the last thing the wait can observe, and it marks the reply as
			// applied.
			Frames.RunUntil(() => NAdventureInven.sm_Instance.GetEpicSpawnCharge(2, NLevelOfDifficulty.Normal) == 40);

			// Normal is sent as difficulty 1.
			Assert.Equal(1, (int)server.Request("AdventureCrystalInfo")["difficulty"]);
			Assert.Equal(new[] { 3, 2, 0 }, new[] { 201, 202, 203 }.Select(i => (int)NUserInstance.sm_Instance.GetStageClearStar(i)));
			// Three stages at three stars each give 9.
			Assert.Equal(9, NAdventureInven.sm_Instance.GetStarMaxCount(2, NLevelOfDifficulty.Normal));
			string error;
			// Step 1 is taken because star_reward1 is true. Step 2 has not earned enough of the 5
			// stars out of 9.
			Assert.Equal(NAdventureInven.RewardState.AlreadyTake, NAdventureInven.sm_Instance.GetRewardState(2, NLevelOfDifficulty.Normal, 1, out error));
			Assert.Equal(NAdventureInven.RewardState.ImpossibleTake, NAdventureInven.sm_Instance.GetRewardState(2, NLevelOfDifficulty.Normal, 2, out error));
		}
	}

	[Fact]
	public void AdventureStartKeepsTheGameKeyAndTheEpicChargeOfTheStartedChapter()
	{
		using (GameServerFake server = Start())
		{
			Chapter(3, 2);
			NStageInstance stage = Frames.Spawn<NStageInstance>();
			Frames.Spawn<NCardTroopInven>();
			// Stage 302 exists only because Chapter(3, 2) registered it.
			stage.TryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(302);
			server.On("AdventureStart", req => new { game_key = "a-1", CrystalCount = 15, total_gold = 640, epic_monster_charge = 25 });

			stage.StartAdventureGame();
			Frames.RunUntil(() => stage.TryGameData.m_GameKey == "a-1");

			Assert.Equal(302, (int)server.Request("AdventureStart")["stage_index"]);
			// The charge from the reply is stored under the started stage's chapter and difficulty
			// only, so Easy stays 0.
			Assert.Equal(25, NAdventureInven.sm_Instance.GetEpicSpawnCharge(3, NLevelOfDifficulty.Normal));
			Assert.Equal(0, NAdventureInven.sm_Instance.GetEpicSpawnCharge(3, NLevelOfDifficulty.Easy));
			// Crystal and gold are overwritten with the reply's totals.
			Assert.Equal(15u, NUserInstance.sm_Instance.Crystal);
			Assert.Equal(640u, (uint)NUserInstance.sm_Instance.Gold);
			Assert.Equal(NSceneStage.SceneStage_GameLoading, NSession.sm_Session.ToSceneStage);
		}
	}

	[Fact]
	public void StarRewardNeedsAThirdOfTheStarsPerStepAndIsTakenOnce()
	{
		using (GameServerFake server = Start())
		{
			Chapter(1, 4);
			string error;
			// With no reply yet, step 1 reads as already taken, so the test clears it before
			// adding stars.
			Assert.Equal(NAdventureInven.RewardState.AlreadyTake, NAdventureInven.sm_Instance.GetRewardState(1, NLevelOfDifficulty.Normal, 1, out error));
			NAdventureInven.sm_Instance.SetStarRewardState(1, NLevelOfDifficulty.Normal, 1, false);
			// Four stages can give 12 stars, and the 3 on stage 101 alone leave step 1 out of
			// reach.
			NUserInstance.sm_Instance.SetStageClearStar(101, 3);
			Assert.Equal(NAdventureInven.RewardState.ImpossibleTake, NAdventureInven.sm_Instance.GetRewardState(1, NLevelOfDifficulty.Normal, 1, out error));
			NUserInstance.sm_Instance.SetStageClearStar(102, 1);
			NUserInstance.sm_Instance.SetStageClearStar(101, 2);
			Assert.Equal(NAdventureInven.RewardState.PossibleTake, NAdventureInven.sm_Instance.GetRewardState(1, NLevelOfDifficulty.Normal, 1, out error));
			server.On("AdventureStarReward", req => new { packages = new object[0] });

			// The coroutine is started directly and carries chapter, difficulty and step.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureStarReward(1, NLevelOfDifficulty.Normal, 1));
			Frames.RunUntil(() => NAdventureInven.sm_Instance.IsAlreadyStarReward(1, NLevelOfDifficulty.Normal, 1));

			// The step number is sent as star_reward_num.
			Assert.Equal(1, (int)server.Request("AdventureStarReward")["star_reward_num"]);
			Assert.Equal(NAdventureInven.RewardState.AlreadyTake, NAdventureInven.sm_Instance.GetRewardState(1, NLevelOfDifficulty.Normal, 1, out error));
		}
	}

	[Fact]
	public void CrystalDungeonOpensForTheChapterWhileItsOpenTimeLies()
	{
		using (GameServerFake server = Start())
		{
			Chapter(1, 1);
			Chapter(2, 1);
			NSession.sm_Session.OnXmlLoadComplete();
			// An open time an hour ahead is still running, which is what lets chapter 2 be
			// entered.
			DateTime open = DateTime.Now.AddHours(1);
			server.On("AdventureCrystalInfo", req => new { charge_point = 70, last_dungeon_open_time = open });

			NUserInstance.sm_Instance.Request_AdventureCrystalInfo(2, NLevelOfDifficulty.Normal);
			Frames.RunUntil(() => NCrystalInven.sm_Instance.GetCrystalChargePoint(2) == 70);

			// Only the chapter that was asked about opens. Chapter 1 and the unregistered chapter
			// 3 stay closed, and their charge stays 0.
			Assert.True(NCrystalInven.sm_Instance.GetEnterEnableCrystal(2));
			Assert.False(NCrystalInven.sm_Instance.GetEnterEnableCrystal(1));
			Assert.False(NCrystalInven.sm_Instance.GetEnterEnableCrystal(3));
			Assert.Equal(0, NCrystalInven.sm_Instance.GetCrystalChargePoint(1));
		}
	}

	[Fact]
	public void OccupationInfoAsksForTheChapterItStoresTheAnswerUnder()
	{
		using (GameServerFake server = Start())
		{
			Frames.Spawn<NTempleInven>();
			server.On("AdventureCrystalInfo", req => new { last_stage_index = 202 });

			// The second argument is the chapter. It is what the request carries as chapter_index,
			// and it is where the answer is stored.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureOccupationInfo(1, 2));
			Frames.RunUntil(() => NTempleInven.sm_Instance.ExistOccupationInfo(2));

			Assert.Equal(2, (int)server.Request("AdventureCrystalInfo")["chapter_index"]);
		}
	}

	[Fact]
	public void CrystalDungeonStartSpendsTheChargeAndPlaysTheStageTheServerPicked()
	{
		using (GameServerFake server = Start())
		{
			Chapter(1, 1);
			Chapter(2, 2);
			NSession.sm_Session.OnXmlLoadComplete();
			NStageInstance stage = Frames.Spawn<NStageInstance>();
			Frames.Spawn<NCardTroopInven>();
			// Stage 901 is registered so the stage index the server picks can be resolved to stage
			// data.
			NDataManager.sm_Instance.DATA_STAGE_MAP[901] = new NStageData { m_StageIndex = 901, m_Chapter = 2, m_GameMode = NGameMode.CrystalDungeon };
			// The player's chosen stage 202 is what goes out as stage_index. The reply then
			// replaces the tried stage with 901.
			stage.TryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(202);
			DateTime open = DateTime.Now.AddMinutes(30);
			server.On("AdventureDungeonStart", req => new { game_key = "k-9", CrystalCount = 20, after_charge_point = 0, dungeon_open_time = open, select_stage_index = 901 });

			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CrystalDungeonStart());
			Frames.RunUntil(() => stage.TryGameData.m_GameKey == "k-9");

			Assert.Equal(202, (int)server.Request("AdventureDungeonStart")["stage_index"]);
			Assert.Equal(901, (int)stage.TryGameData.TryStageData.m_StageIndex);
			Assert.Equal(20u, NUserInstance.sm_Instance.Crystal);
			// Entry stays enabled even though after_charge_point is 0, because the returned open
			// time is still 30 minutes ahead.
			Assert.True(NCrystalInven.sm_Instance.GetEnterEnableCrystal(2));
			Assert.Equal(NSceneStage.SceneStage_GameLoading, NSession.sm_Session.ToSceneStage);
		}
	}

	[Fact]
	public void StoryInfoIsAskedForTheLastChapterOnceAndAStoryStageStarts()
	{
		using (GameServerFake server = Start())
		{
			Frames.Spawn<NStoryInven>();
			// The last story chapter and difficulty decide which chapter the info request asks for
			// and where the answer is kept.
			NUserInstance.sm_Instance.LastStoryChapter = 3;
			NUserInstance.sm_Instance.LastStoryLevelOfDifficulty = (int)NLevelOfDifficulty.Normal;
			server.On("AdventureStoryInfo", req => new { info = new { slot1 = 3, slot2 = 1 } });

			Assert.True(NStoryInven.sm_Instance.Request_AdventureStoryInfo());
			Frames.RunUntil(() => NStoryInven.sm_Instance.FindStoryInfo(3, NLevelOfDifficulty.Normal) != null);

			Assert.Equal(3, (int)server.Request("AdventureStoryInfo")["chapterIdx"]);
			Assert.Equal(1, NStoryInven.sm_Instance.FindStoryInfo(3, NLevelOfDifficulty.Normal).slot2);
			// The info is kept per difficulty, so Easy has nothing for chapter 3.
			Assert.Null(NStoryInven.sm_Instance.FindStoryInfo(3, NLevelOfDifficulty.Easy));
			Assert.False(NStoryInven.sm_Instance.Request_AdventureStoryInfo());

			NStageInstance stage = Frames.Spawn<NStageInstance>();
			Frames.Spawn<NCardTroopInven>();
			// This stage data is built directly and is not in the stage table.
			stage.TryGameData.TryStageData = new NStageData { m_StageIndex = 5302, m_Chapter = 3, m_GameMode = NGameMode.Story };
			server.On("AdventureStoryStart", req => new { game_key = "s-1", CrystalCount = 11 });
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_StoryStart());
			Frames.RunUntil(() => stage.TryGameData.m_GameKey == "s-1");

			Assert.Equal(5302, (int)server.Request("AdventureStoryStart")["stage_index"]);
			Assert.Equal(11u, NUserInstance.sm_Instance.Crystal);
			Assert.Equal(NSceneStage.SceneStage_GameLoading, NSession.sm_Session.ToSceneStage);
		}
	}

	[Fact]
	public void QuestPageUnlocksQuestsWhosePrerequisitesAreDone()
	{
		using (GameServerFake server = Start())
		{
			Frames.Spawn<NQuestInven>();
			// The quest table is a private field, so it is read by reflection to insert rows.
			var quests = (Dictionary<int, NQuestData>)typeof(NDataManager).GetField("m_QuestDataMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NDataManager.sm_Instance);
			quests[11] = new NQuestData { m_QuestIndex = 11, m_QuestPage = 1 };
			quests[12] = new NQuestData { m_QuestIndex = 12, m_QuestPage = 1, m_NeedQuestList = new[] { 11 } };
			// Quest 13 also needs quest 12, which is not done, so it stays locked.
			quests[13] = new NQuestData { m_QuestIndex = 13, m_QuestPage = 1, m_NeedQuestList = new[] { 0, 12 } };
			server.On("QuestPage", req => new { quest_info_list = new[] { new { quest_index = 11, quest_done = true } } });

			Assert.True(NQuestInven.sm_Instance.Process_QuestPage(1));
			// A page already asked for is not asked again.
			Assert.False(NQuestInven.sm_Instance.Process_QuestPage(1));
			Frames.RunUntil(() => NQuestInven.sm_Instance.ExistQuestPage(1));

			Assert.True(NQuestInven.sm_Instance.IsQuestDone(11));
			// Quest 12 unlocks because quest 11 is done in the reply.
			Assert.False(NQuestInven.sm_Instance.FindQuestInst(1, 12).QuestLock);
			Assert.True(NQuestInven.sm_Instance.FindQuestInst(1, 13).QuestLock);
		}
	}

	[Fact]
	public void QuestStageClearAppliesTheClearRewards()
	{
		using (GameServerFake server = Start())
		{
			NStageInstance stage = Frames.Spawn<NStageInstance>();
			Frames.Spawn<NDeckManager>();
			// This is one Clear reward into the gold inventory: 300 gained, 1300 in total.
			server.On("QuestStageClear", req => new
			{
				game_result = new { reward_data_list = new[] { new { RewardWay = (int)NRewardWay.Clear, RewardReposit = (int)NRewardReposit.GoldInven, RewardCount = 300, FinalCount = 1300 } } },
			});

			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_QuestStageClear(0f, NGameResult.CLEAR, -1));
			Frames.RunUntil(() => stage.ResultGameData.baseInfo != null, 10);

			// Gold ends at the reply's FinalCount of 1300.
			Assert.Equal(1300, NUserInstance.sm_Instance.Gold);
		}
	}

	[Fact]
	public void EventStageClearIsSentWithAnEmptyDeckSlot()
	{
		using (GameServerFake server = Start())
		{
			NStageInstance stage = Frames.Spawn<NStageInstance>();
			stage.TryGameData.TryStageData = new NStageData { m_StageIndex = 9001, m_GameMode = NGameMode.Event };
			// A player state entry with no player in it stands for the empty deck slot.
			Frames.Spawn<NDeckManager>().m_PlayerList.Add(new NPlayerStateInfo());

			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_EventClear(0f, NGameResult.CLEAR));
			Frames.RunUntil(() => server.Request("EventStageClear") != null, 10);

			// The empty slot adds nothing to death_deck.
			Assert.Empty(server.Request("EventStageClear")["death_deck"]);
		}
	}

	[Fact]
	public void WorldMapRefusesAChapterBeyondTheLastReached()
	{
		using (GameServerFake server = Start())
		{
			// The dialog shell lets the test read the text of the message box that opens.
			DialogShell.Open();
			Frames.LoadTables();
			Frames.PrefabFiles("bundle/gui/adventure/NAdventureWorld1Dlg");
			// World 1 with chapter 1 as the last one reached, so chapter 2 lies beyond it.
			NUserInstance.sm_Instance.LastAdvWorld = (int)NAdvStageDepth.World1;
			NUserInstance.sm_Instance.LastChapter = 1;
			Frames.Spawn<NSceneAdventureRootGui>();
			NAdventureWorldMapDlg map = Frames.Spawn<NAdventureWorldMapDlg>();
			map.m_SelectWorld = NAdvStageDepth.World1;

			map.OnClick_MoveChapter(2);	// chapter 1 not cleared: chapter 2 not reached

			// The refusal shows the Message_Wait text and leaves the last chapter at 1.
			Assert.Equal("Message_Wait", DialogShell.Text(NOkMessageBox.sm_OkMessageBox));
			Assert.Equal(1, NUserInstance.sm_Instance.LastChapter);
		}
	}
}
