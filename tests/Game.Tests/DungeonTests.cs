/*
 * Runs each dungeon mode's inventory and session coroutines against a fake game server. Start
 * builds the shared singletons and points the session at the fake. Each test registers canned
 * replies with server.On, starts a request, and steps frames until the reply's effect appears. It
 * then checks the resulting state and reads back the sent fields through server.Request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

// Daily dungeon. Infinite tower. Survival (death temple). Road trial. Raid.
public class DungeonTests
{
	/// <summary>
	/// Resets the frame loop, creates the fake server and spawns the session, constants, data and
	/// user singletons that the inventories reach through sm_Instance; the caller owns the returned
	/// server and disposes it with using.
	/// </summary>
	static GameServerFake Start()
	{
		Frames.Reset();
		GameServerFake server = new GameServerFake();
		Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
		Frames.Spawn<NConstants>();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NUserInstance>();
		return server;
	}

	[Fact]
	public void DailyDungeonScreenAsksForTheFreeRunAndStartsTheChosenDayAndDifficulty()
	{
		using (GameServerFake server = Start())
		{
			// The manager asks DailyDungeonInfo by itself once spawned, with no call from the
			// test, so the reply is registered first; DailyStartCount 2 comes back as PlayCount.
			server.On("DailyDungeonInfo", req => new { CanFreeStart = true, DailyStartCount = 2 });

			NDailyDungeonManager manager = Frames.Spawn<NDailyDungeonManager>();
			Frames.RunUntil(() => manager.PlayCount == 2);

			Assert.True(manager.CanFreeStart);
			Assert.Equal(NSceneStage.SceneStage_Daily, NSession.sm_Session.CurrentStage);

			NStageInstance stage = Frames.Spawn<NStageInstance>();
			Frames.Spawn<NCardTroopInven>();
			// The stage to start is read from TryGameData, not passed to the coroutine; only the
			// day is an argument.
			stage.TryGameData.TryStageData = new NStageData { m_StageIndex = 701, m_LevelOfDifficulty = NLevelOfDifficulty.Hell, m_GameMode = NGameMode.DailyDungeon };
			server.On("DailyDungeonStart", req => new { GameKey = "d-1" });
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_DailyDungeonStart(DayOfWeek.Tuesday));
			Frames.RunUntil(() => stage.TryGameData.m_GameKey == "d-1");

			var start = server.Request("DailyDungeonStart");
			// Traced: StageIndex 701 comes from the stage data, dayOfWeek 2 is the enum value of
			// DayOfWeek.Tuesday, and the request carries difficultyType 3 for Hell.
			Assert.Equal(new[] { 701, 2, 3 }, new[] { (int)start["StageIndex"], (int)start["dayOfWeek"], (int)start["difficultyType"] });
			Assert.Equal(NSceneStage.SceneStage_GameLoading, NSession.sm_Session.ToSceneStage);
		}
	}

	[Fact]
	public void TowerInfoSetsClearedFloorsKeysAndIsThrottled()
	{
		using (GameServerFake server = Start())
		{
			NInfiniteInven inven = Frames.Spawn<NInfiniteInven>();
			// m_TowerDataMap is a private instance field, so reflection reaches it; key 4 matches
			// the reply's monster_pattern and is the entry expected as inven.TowerData.
			var towers = (Dictionary<int, NTowerData>)typeof(NDataManager).GetField("m_TowerDataMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NDataManager.sm_Instance);
			towers[4] = new NTowerData { m_TowerIndex = 4 };
			DateTime next = DateTime.Now.AddHours(3);
			server.On("InfinityTowerInfo", req => new { infinity_clear_stage = 12, dragon_clear_stage = 5, monster_pattern = 4, next_update_time = next, remained_key = 3 });
			// The inventory marks itself dirty over frames alone; only then does
			// Request_InfinityTowerInfo send and return true.
			Frames.RunUntil(() => inven.DirtyFlag);

			Assert.True(inven.Request_InfinityTowerInfo());
			Frames.RunUntil(() => NUserInstance.sm_Instance.TowerKey == 3);

			Assert.Same(towers[4], inven.TowerData);
			// infinity_clear_stage 12 and dragon_clear_stage 5 become the Infinity and Dragon
			// stage depths.
			Assert.Equal(12, NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Infinity));
			Assert.Equal(5, NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Dragon));
			// Right after a reply the request is throttled, so even a freshly dirtied inventory
			// gets false.
			inven.DirtyFlag = true;
			Assert.False(inven.Request_InfinityTowerInfo());
		}
	}

	[Fact]
	public void SurvivalInfoIsFetchedOnceAndRanksArriveSorted()
	{
		using (GameServerFake server = Start())
		{
			NSurvivalInven inven = Frames.Spawn<NSurvivalInven>();
			server.On("DeathTempleInfo", req => new { my_rank = 8, point = 1500, skull = 4, last_season_reward_id = 2, seasonInfo = new { startDt = DateTime.Now, endDt = DateTime.Now.AddDays(7) } });
			server.On("DeathTempleRank", req => new { rank_list = new[] { new { rank = 3, nick_name = "C" }, new { rank = 1, nick_name = "A" }, new { rank = 2, nick_name = "B" } } });

			Assert.True(inven.Request_SurvivalInfo());
			// A second call while the first is pending returns false, so only one info request
			// goes out.
			Assert.False(inven.Request_SurvivalInfo());
			Frames.RunUntil(() => inven.m_DeathTempleInfo.m_Skull == 4);
			Assert.Equal(8ul, inven.m_DeathTempleInfo.m_myRank);
			Assert.Equal(1500u, inven.m_DeathTempleInfo.SurvivalPoint);
			Assert.Equal(2ul, inven.m_DeathTempleInfo.m_seasonReward);

			inven.RequestSurvivalHighRanking();
			Frames.RunUntil(() => inven.GetRankers(RankingsType.High).Length == 3);

			// The reply lists ranks 3, 1, 2 yet the rankers come back A, B, C, so they are sorted
			// by rank; the friend ranking stays empty because only the high ranking was asked.
			Assert.Equal(new[] { "A", "B", "C" }, inven.GetRankers(RankingsType.High).Select(r => r.PvPRankingInfo.nick_name));
			Assert.Empty(inven.GetRankers(RankingsType.Friend));
		}
	}

	[Fact]
	public void DeathTempleTierIsTheHighestCutLineReached()
	{
		using (Start())
		{
			var points = NDataManager.sm_Instance.DATA_DEATHTEMPLE_RANK_POINT_MAP;
			// Rows go in out of order by m_MmrPoint (0, 1000, 500), so the lookup cannot rely on
			// insertion order.
			points[1] = new NDeathTempleRankPointData { m_Index = 1, m_MmrPoint = 0, m_Tier = Tier.Brons_5, m_TierGroup = TierGroup.Brons };
			points[2] = new NDeathTempleRankPointData { m_Index = 2, m_MmrPoint = 1000, m_Tier = Tier.Silver_5, m_TierGroup = TierGroup.Silver };
			points[3] = new NDeathTempleRankPointData { m_Index = 3, m_MmrPoint = 500, m_Tier = Tier.Brons_1, m_TierGroup = TierGroup.Brons };

			// Worked: 499 reaches only the 0 cut, giving Brons_5; 999 reaches 0 and 500, and the
			// higher wins, giving Brons_1; 1000 gives Silver_5; 5000, past the top cut, still
			// gives the Silver group.
			Assert.Equal(Tier.Brons_5, NDataManager.FindDeathTempleTierByLP(499));
			Assert.Equal(Tier.Brons_1, NDataManager.FindDeathTempleTierByLP(999));
			Assert.Equal(Tier.Silver_5, NDataManager.FindDeathTempleTierByLP(1000));
			Assert.Equal(TierGroup.Silver, NDataManager.FindDeathTempleTierGroupByLP(5000));
		}
	}

	[Fact]
	public void RoadTrialInfoThenMatchAsksForTheNextStageRaisesTheSearchPriceAndInitStartsOver()
	{
		using (GameServerFake server = Start())
		{
			NRoadTrialInven inven = Frames.Spawn<NRoadTrialInven>();
			server.On("RoadTrialInfo", req => new { SeasonId = 9, roadTrialInfo = new { stageClearIndex = 4, matchCount = 3 } });
			server.On("RoadTrialMatchInfo", req => new { user_seq = 42, nick_name = "Rival", match_count = 7, userGold = 800 });

			Assert.True(inven.PacketTrialInfo());
			Assert.False(inven.PacketTrialInfo());
			Frames.RunUntil(() => inven.SeasonId == 9);
			// After the info reply the search price is 1500; after one match it is 3000.
			Assert.Equal(1500, inven.GetSearchPrice());

			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialMatchInfo(0));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 800);

			// The coroutine gets 0, yet the request asks for stage 5, one past the reply's
			// stageClearIndex 4.
			Assert.Equal(5, (int)server.Request("RoadTrialMatchInfo")["stageIndex"]);
			Assert.Equal(42ul, inven.RoadTrialMatchInfo.m_User_seq);
			Assert.Equal(1, inven.RoadTrialInfo.roadTrialState);
			Assert.Equal(3000, inven.GetSearchPrice());

			server.On("RoadTrialInit", req => new { userRuby = 70 });
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialInit());
			Frames.RunUntil(() => NUserInstance.sm_Instance.Ruby == 70);

			// Init clears the stage index and state back to 0 and counts one init; the Ruby value
			// 70 is what marks the reply as applied.
			Assert.Equal(0, inven.RoadTrialInfo.stageClearIndex);
			Assert.Equal(0, inven.RoadTrialInfo.roadTrialState);
			Assert.Equal(1, inven.RoadTrialInfo.initCount);
		}
	}

	[Fact]
	public void RaidListFlagsLaterRaidsNewDropsGoneOnesAndSortsByDifficultyStateAndTime()
	{
		using (GameServerFake server = Start())
		{
			NRaidInven inven = Frames.Spawn<NRaidInven>();
			NDataManager.sm_Instance.DATA_STAGE_MAP[1] = new NStageData { m_StageIndex = 1, m_LevelOfDifficulty = NLevelOfDifficulty.Easy };
			NDataManager.sm_Instance.DATA_STAGE_MAP[2] = new NStageData { m_StageIndex = 2, m_LevelOfDifficulty = NLevelOfDifficulty.Normal };
			NDataManager.sm_Instance.DATA_RAIDINFO_MAP[10] = new NRaidInfoData { m_Id = 10, m_StageIdx = 1 };
			NDataManager.sm_Instance.DATA_RAIDINFO_MAP[20] = new NRaidInfoData { m_Id = 20, m_StageIdx = 2 };
			DateTime now = DateTime.Now;
			// Raid 10 sits on the Easy stage 1 and raid 20 on the Normal stage 2; each raid ends
			// the given number of hours from now.
			Func<ulong, uint, RaidProgress, int, NetRaidInfo> raid = (seq, idx, state, hours) => new NetRaidInfo { RaidSeq = seq, RaidIdx = idx, IsProgress = state, EndDateTime = now.AddHours(hours) };

			inven.AddRaidData(new List<NetRaidInfo> { raid(1, 10, RaidProgress.End, 0), raid(2, 20, RaidProgress.Progress, 5), raid(9, 10, RaidProgress.Progress, 1) });
			// Against the first list, seq 9 is missing from the second and is dropped, and 3, 4
			// and 5 appear only in the second, so they alone are flagged new.
			inven.AddRaidData(new List<NetRaidInfo> { raid(1, 10, RaidProgress.End, 0), raid(2, 20, RaidProgress.Progress, 5), raid(3, 10, RaidProgress.Ready, 4),
				raid(4, 10, RaidProgress.Progress, 1), raid(5, 10, RaidProgress.Progress, 2) });

			Assert.Null(inven.GetRaidInstance());
			Assert.False(inven.m_RaidDataMap.ContainsKey(9));
			Assert.Equal(new ulong[] { 3, 4, 5 }, inven.m_RaidDataMap.Values.Where(r => r.m_bNew).Select(r => r.RaidData.RaidSeq).OrderBy(s => s));
			// Worked: the Easy raids 5, 4, 3 and 1 come before the Normal raid 2. Within Easy, the
			// Progress raids come before Ready 3, which comes before End 1. Among the Progress
			// raids, 5, ending in 2 hours, precedes 4, ending in 1 hour.
			Assert.Equal(new ulong[] { 5, 4, 3, 1, 2 }, inven.SortRaidInfo(0).Select(r => r.RaidData.RaidSeq));
		}
	}
}
