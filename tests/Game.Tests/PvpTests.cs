/*
 * Drives versus features through NSession against a loopback GameServerFake. Each test registers a
 * reply per request name with On, starts a Request_ call or a Process_ coroutine, and waits with
 * Frames.RunUntil for a value the reply changes; it then reads the request the server recorded and
 * the inventories. VersusWorld holds the shared setup: a fresh frame world, the session pointed at
 * the fake, the data manager, user and challenge inventory, and three tier cut lines. The tests
 * cover challenge standing and ranking, the clear of a ranked match, invade, visit and the duel
 * lobby.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>The versus tests' world: session on a loopback server, data tables, user and challenge standing.</summary>
static class VersusWorld
{
	/// <summary>
	/// Resets the frame world before making the server, so singletons such as NSession.sm_Session
	/// are this test's objects; callers dispose the returned server with using.
	/// </summary>
	public static GameServerFake Start()
	{
		Frames.Reset();
		GameServerFake server = new GameServerFake();
		// Every request the session sends goes to the fake's Url and is answered by the replies
		// registered with On.
		Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NUserInstance>();
		Frames.Spawn<NChallengeInven>();
		return server;
	}

	/// <summary>Tier steps as LoadPvpRankPointData builds them: Bronze 5 from 0, Bronze 4 from 100, Silver 5 from 300.</summary>
	public static void Tiers()
	{
		var map = NDataManager.sm_Instance.DATA_PVP_RANK_POINT_MAP;
		// Rows go in out of index order, so the lookups below are checked against cut lines rather
		// than insertion order.
		map[3] = new NPvpRankPointData { m_Index = 3, m_TierGroup = TierGroup.Silver, m_Tier = Tier.Silver_5, m_MMRP_CutLine = 300 };
		map[1] = new NPvpRankPointData { m_Index = 1, m_TierGroup = TierGroup.Brons, m_Tier = Tier.Brons_5, m_MMRP_CutLine = 0 };
		map[2] = new NPvpRankPointData { m_Index = 2, m_TierGroup = TierGroup.Brons, m_Tier = Tier.Brons_4, m_MMRP_CutLine = 100 };
	}

	/// <summary>
	/// The coroutine only advances as frames run, so callers follow this with Frames.RunUntil.
	/// </summary>
	public static void Run(System.Collections.IEnumerator process) { NSession.sm_Session.StartCoroutine(process); }
}

// Challenge (ranked PvP).
public class PvpTests
{
	[Fact]
	public void PvpInfoReplySetsTheStandingItsTierAndTheTickets()
	{
		using (GameServerFake server = VersusWorld.Start())
		{
			VersusWorld.Tiers();
			NChallengeInven inven = NChallengeInven.sm_Instance;
			server.On("PvpInfo", req => new { win_count = 7, lose_count = 3, pvp_point = 250, pvp_remain_stamina = 4, IsSeasonJoin = 1, SeasonId = 12 });

			Assert.True(inven.Request_PvpInfo());
			// A change of PvpPoint to the reply's 250 marks that the reply has been handled.
			Frames.RunUntil(() => inven.m_PvpInfo.PvpPoint == 250);

			Assert.Equal(Tier.Brons_4, inven.m_PvpInfo.PvpTier);
			Assert.Equal(TierGroup.Brons, inven.m_PvpInfo.PvpTierGroup);
			Assert.Equal(10u, inven.m_PvpInfo.TotlaGameCount);
			Assert.True(inven.m_PvpInfo.m_SeasonJoin);
			Assert.Equal(4u, NUserInstance.sm_Instance.Dagger);
			// The info is not asked for again while the first request stands.
			Assert.False(inven.Request_PvpInfo());
		}
	}

	[Fact]
	public void TierIsTheHighestCutLineReachedAndNamesItsSprites()
	{
		Frames.Reset();
		Frames.Spawn<NDataManager>();
		VersusWorld.Tiers();

		// 299 stops below Silver 5's cut line of 300, while 300 itself reaches it, so a cut line
		// counts as reached when the points equal it.
		Assert.Equal(Tier.Brons_4, NDataManager.FindPvpTierByLP(299));
		Assert.Equal(Tier.Silver_5, NDataManager.FindPvpTierByLP(300));
		Assert.Equal(TierGroup.Silver, NDataManager.FindPvpTierGroupByLP(300));

		string group, tier;
		// Sprite names are "challenge_" plus the group and "tier_" plus the tier's number;
		// Champion maps to "challenge_challenge" with an empty tier name, and its tier number is
		// 1.
		NPvpInfo.GetTierNames(TierGroup.Silver, Tier.Silver_2, out group, out tier);
		Assert.Equal("challenge_silver", group);
		Assert.Equal("tier_2", tier);
		NPvpInfo.GetTierNames(TierGroup.Champion, Tier.Champion, out group, out tier);
		Assert.Equal("challenge_challenge", group);
		Assert.Equal(string.Empty, tier);
		Assert.Equal(1, NPvpInfo.ConvertTierNum(Tier.Champion));
		Assert.Equal(0, NPvpInfo.ConvertTierNum(Tier.None));
	}

	[Fact]
	public void RefusedSeasonRegistrationCanBeSentAgain()
	{
		using (GameServerFake server = VersusWorld.Start())
		{
			DialogShell.Open();
			NChallengeInven inven = NChallengeInven.sm_Instance;
			// This reply carries the season registration error code, so the first registration is
			// refused.
			server.On("PvpRegister", req => new { ret_code = (int)WebResultCode.ERROR_PVP_SEASON_REGISTER });

			inven.Request_PvpRegister();
			// Right after sending, the PvpRegist flag is false; it turns true once the refused
			// reply is handled, and only then does the second request below go out.
			Assert.False(inven.GetDirtyFlag(NChallengeInven.NChallengeFlag.PvpRegist));
			Frames.RunUntil(() => inven.GetDirtyFlag(NChallengeInven.NChallengeFlag.PvpRegist));
			Assert.False(inven.m_PvpInfo.m_SeasonJoin);

			server.On("PvpRegister", req => new { });
			inven.Request_PvpRegister();
			Frames.RunUntil(() => inven.m_PvpInfo.m_SeasonJoin);
			// Two recorded requests show that the refused registration was sent again.
			Assert.Equal(2, server.Requests.Count(r => r.Key == "PvpRegister"));
		}
	}

	[Fact]
	public void TierRankingIsSortedByRankAndAnEmptyReplyClearsIt()
	{
		using (GameServerFake server = VersusWorld.Start())
		{
			NChallengeInven inven = NChallengeInven.sm_Instance;
			// Ranks arrive as 10, 2, 9; the rankers come back sorted by rank, giving A (2), B (9),
			// C (10).
			server.On("PvpTierRank", req => new { rank_list = new[] { new { rank = 10, nick_name = "C" }, new { rank = 2, nick_name = "A" }, new { rank = 9, nick_name = "B" } } });

			inven.Request_PvpTierRank(TierGroup.None);
			Frames.RunUntil(() => inven.GetRankers(RankingsType.Tier).Length == 3);
			Assert.Equal(new[] { "A", "B", "C" }, inven.GetRankers(RankingsType.Tier).Select(r => r.PvPRankingInfo.nick_name));
			// No group asked for means the top group.
			Assert.Equal((int)TierGroup.High, (int)server.Request("PvpTierRank")["tierGroup"]);

			// A reply with no rank_list is expected to empty the list rather than keep the earlier
			// three rankers.
			server.On("PvpTierRank", req => new { });
			inven.Request_PvpTierRank(TierGroup.Gold);
			Frames.RunUntil(() => inven.GetRankers(RankingsType.Tier).Length == 0);
		}
	}
}

// The end of a ranked match. The clear reply fills the result screen's data and the standing,
// and a repeated challenge stops on promotion.
public class PvpClearTests
{
	[Fact]
	public void WinningClearKeepsTheOldPointsForTheResultAndStopsRepeatsOnPromotion()
	{
		using (GameServerFake server = VersusWorld.Start())
		{
			VersusWorld.Tiers();
			NStageInstance stage = Frames.Spawn<NStageInstance>();
			NRepeatGameInven repeat = Frames.Spawn<NRepeatGameInven>();
			NChallengeInven inven = NChallengeInven.sm_Instance;
			// Before the clear the player has 250 points (Bronze 4) and 10 honor; the reply gives
			// 320 (Silver 5) and 55. The result data keeps 250 and 10 for the result screen, while
			// the standing takes the new values.
			inven.m_PvpInfo.PvpPoint = 250;
			inven.m_PvpInfo.m_SuccessiveLoseCount = 2;
			NUserInstance.sm_Instance.Honor = 10;
			// The game key set here comes back in the clear request under result.gameKey.
			stage.TryGameData.m_GameKey = "match-9";
			// Challenge repeats with two stop options: stop after 1 promotion, or after 5 repeats.
			repeat.SetRepeatGame(NGameMode.Challenge);
			repeat.AddStopOption(NRepeatGameInven.RepeatStopOption.StopOption.PromotionPvp, 1);
			repeat.AddStopOption(NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount, 5);
			server.On("PvpClearGame", req => new { pvp_point = 320, honor = 55 });

			VersusWorld.Run(NSession.sm_Session.Process_PvpClearGame(NGameResult.WIN, 0f));
			Frames.RunUntil(() => inven.m_PvpInfo.PvpPoint == 320);

			Assert.Equal("match-9", (string)server.Request("PvpClearGame")["result"]["gameKey"]);
			Assert.True(stage.ResultGameData.Success);
			Assert.Equal(250u, stage.ResultGameData.PvpLastPoint);
			Assert.Equal(10u, stage.ResultGameData.HonorLastPoint);
			Assert.Equal(55u, NUserInstance.sm_Instance.Honor);
			Assert.Equal(Tier.Silver_5, inven.m_PvpInfo.PvpTier);
			// A fresh inventory's win count of 0 becomes 1, and the win resets the successive lose
			// count from 2 to 0.
			Assert.Equal(1u, inven.m_PvpInfo.m_WinCount);
			Assert.Equal(0u, inven.m_PvpInfo.m_SuccessiveLoseCount);
			// Bronze 4 to Silver 5 is a promotion, which meets the stop option; one of five repeats is done.
			Assert.Equal(1, repeat.GetStopOptionCurrent(NRepeatGameInven.RepeatStopOption.StopOption.PromotionPvp));
			Assert.Equal(1, repeat.GetStopOptionCurrent(NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount));
			string message;
			Assert.False(repeat.IsRepeatDoneMessage(NGameMode.Challenge, out message));
		}
	}

	[Fact]
	public void LeavingAChallengeCountsALossAndLeavesTheResultUntouched()
	{
		using (GameServerFake server = VersusWorld.Start())
		{
			NStageInstance stage = Frames.Spawn<NStageInstance>();
			// The stage is marked as a Challenge and a real turn game manager exists when the exit
			// is processed.
			stage.TryGameData.TryStageData = new NStageData { m_GameMode = NGameMode.Challenge };
			Frames.Spawn<NRealTurnGameManager>();
			NChallengeInven inven = NChallengeInven.sm_Instance;
			inven.m_PvpInfo.m_SuccessiveWinCount = 3;
			// A PvpLastPoint of 77 is set beforehand so the test can see that leaving does not
			// overwrite it.
			stage.ResultGameData.PvpLastPoint = 77;
			server.On("PvpClearGame", req => new { pvp_point = 180, honor = 5 });

			// Leaving is sent at once, without the result screen's wait.
			VersusWorld.Run(NSession.sm_Session.Process_PvpClearGame(NGameResult.EXIT, 30f));
			Frames.RunUntil(() => inven.m_PvpInfo.PvpPoint == 180);

			// EXIT counts as a loss: the lose count goes from 0 to 1 and the successive win count
			// from 3 to 0, while honor still takes the reply's 5.
			Assert.Equal(1u, inven.m_PvpInfo.m_LoseCount);
			Assert.Equal(0u, inven.m_PvpInfo.m_SuccessiveWinCount);
			Assert.Equal(5u, NUserInstance.sm_Instance.Honor);
			Assert.Equal(77u, stage.ResultGameData.PvpLastPoint);
		}
	}
}

// Invade (attack on another player's base).
public class InvadeTests
{
	[Fact]
	public void InvadeInfoReplyFillsTheBaseAndGivesStarterWeaponsWhenNoneAreOwned()
	{
		using (GameServerFake server = VersusWorld.Start())
		{
			NInvadeInven inven = Frames.Spawn<NInvadeInven>();
			NDataManager.sm_Instance.DATA_CARD_MAP[801] = new NCardData { m_CardIndex = 801, m_InitGrade = 1 };
			NDataManager.sm_Instance.DATA_CARD_MAP[802] = new NCardData { m_CardIndex = 802, m_InitGrade = 3 };
			// Defence tools 1 and 2 point at cards 801 and 802; the reply lists no weapons, so one
			// starter weapon is expected, index 1 at level 1.
			NDataManager.sm_Instance.InvadeDefenceToolDataMap[1] = new NInvadeDefenceToolData { m_Index = 1, m_CardIndex = 801 };
			NDataManager.sm_Instance.InvadeDefenceToolDataMap[2] = new NInvadeDefenceToolData { m_Index = 2, m_CardIndex = 802 };
			DateTime mined = new DateTime(2026, 5, 1, 10, 0, 0);
			server.On("InvadeInfo", req => new { gold_ore = 40, lp = 120, mine_enhance = 0, search_cnt = 2, gold_ore_update_time = mined });

			VersusWorld.Run(NSession.sm_Session.Process_InvadeInfo());
			Frames.RunUntil(() => inven.m_Lp == 120);

			Assert.Equal(40u, inven.m_Gold_Ore);
			// Two searches made today: the next costs three times the base, up to 3000.
			Assert.Equal(1500, inven.GetSearchPrice());
			// With 9 searches the price is held at the 3000 ceiling.
			inven.m_SearchCount = 9;
			Assert.Equal(3000, inven.GetSearchPrice());
			// A mine level of 0 counts as level 1; the next ore comes an hour after the last.
			Assert.Equal(1, inven.m_MineEnhance);
			Assert.Equal(mined.AddMinutes(60), inven.m_NextGatheringTime);
			NetInvadeWeapon starter = Assert.Single(inven.WeaponList);
			Assert.Equal(1u, starter.weapon_idx);
			Assert.Equal(1, starter.lv);
		}
	}
}

// Visiting another player's lobby.
public class VisitTests
{
	[Fact]
	public void VisitReplyPlacesTheirDeckAndHeadsToTheirLobby()
	{
		using (GameServerFake server = VersusWorld.Start())
		{
			NVisitInven visit = Frames.Spawn<NVisitInven>();
			Frames.Spawn<NCardTroopInven>();
			// Card 101 is put in the data map so the visited deck's card index has data.
			NDataManager.sm_Instance.DATA_CARD_MAP[101] = new NCardData { m_CardIndex = 101, m_InitGrade = 2 };
			server.On("Visit", req => new {
				CardList = new[] { new { card_seq = 55, card_index = 101, card_troop_info = new[] { new { troop_type = TroopType.Troop_Pvp, troop_no = NTroopsNo.TroopsNo_1, troop_slot = 1 } } } },
				friendInfo = new { user_seq = "77", nick_name = "Rival", state = NFriendState.Friend } });

			// The user seq is passed as a number but is expected in the request as the string
			// "77".
			VersusWorld.Run(NSession.sm_Session.Process_Visit(77, "Rival", TroopType.Troop_Pvp));
			// The reply's card seq 55 showing up in the visit troop dictionary marks that the
			// reply has been handled.
			Frames.RunUntil(() => visit.TroopDic.FindCardInst(55UL) != null);

			Assert.Equal("77", (string)server.Request("Visit")["user_seq"]);
			Assert.Equal(TroopType.Troop_Pvp, visit.TroopType);
			Assert.True(visit.IsFriend);
			// After the reply the session's next stage is lobby loading under the Visit action,
			// rather than the visit's own scene.
			Assert.Equal(NSceneStage.SceneStage_LobbyLoading, NSession.sm_Session.ToSceneStage);
			Assert.Equal(NSessionAction.SessionAction_Visit, NSession.sm_Session.SessionAction);
		}
	}
}

// Duel lobby, a navigation shell over the stage stack.
public class DualTests
{
	[Fact]
	public void DuelLobbyStacksItsStageAndOpensThePickScene()
	{
		Frames.Reset();
		NSession session = Frames.Spawn<NSession>();
		Frames.Spawn<AssetLoader>().m_TotalPackage = true;
		// With Lobby both current and pushed, after the duel manager's first frame the current
		// stage is Dual and the stack's last stage is still Lobby.
		session.CurrentStage = NSceneStage.SceneStage_Lobby;
		session.PushSceneStage(NSceneStage.SceneStage_Lobby);
		bool built = false;
		// The callback flips built when sceneDualPick is built, and the RunUntil below waits on
		// it.
		UnityEngine.SceneManagement.SceneManager.RegisterScene("sceneDualPick", () => { built = true; });

		NDualManager dual = Frames.Spawn<NDualManager>();
		UnityEngine.EngineLoop.RunFrame();
		Assert.Equal(NSceneStage.SceneStage_Dual, session.CurrentStage);
		Assert.Equal(NSceneStage.SceneStage_Lobby, session.LastSceneStage());

		// The pick scene is loaded through the session, which is expected to set ToSceneStage to
		// DualPick.
		dual.ChangeToDualPick();
		Frames.RunUntil(() => built);
		Assert.Equal(NSceneStage.SceneStage_DualPick, session.ToSceneStage);
	}
}
