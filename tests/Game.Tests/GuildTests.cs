/*
 * Drives NGuildInven and NSession's guild coroutines against a GameServerFake, which answers each
 * named request with the reply registered through server.On and records the request bodies it
 * received. Each test resets the frame loop and builds the world with Start, usually followed by
 * JoinOak. It then fires a Request_ call or starts a Process_ coroutine, and pumps frames with
 * RunUntil until the state the reply should produce appears. A Request_ method returns false when
 * it sends nothing, and tests use this to check throttling and data already fetched. The research
 * price and gate table tests call static functions and start no server.
 */
using System;
using System.Linq;
using Xunit;

// The guild screens, through NGuildInven's requests, NSession's guild handlers and a loopback server.
public class GuildTests
{
	// A session pointed at the fake (game and guild server), a player named "Me" and the guild inventory.
	internal static NGuildInven Start(GameServerFake server, out NSession session)
	{
		// The session, user, data manager and guild inventory are spawned into the frame loop that
		// Frames.Reset cleared, so callers must reset before calling Start.
		session = Frames.Spawn<NSession>();
		session.Set_UDW_Gameserver(server.Url);
		// Game and guild requests both go to the same fake, so one set of server.On replies serves
		// both.
		session.SetGuildServerUrl(server.Url);
		DialogShell.Open();
		// The nickname "Me" is what a member list row must carry for that row's grade to become
		// the player's own (see the member list test).
		Frames.Spawn<NUserInstance>().m_NickName = "Me";
		Frames.Spawn<NDataManager>();
		return Frames.Spawn<NGuildInven>();
	}

	// The player's own guild 100 "Oak", with the given members.
	internal static NGuildInstance JoinOak(NGuildInven inven, params NetGuildMemberInfo[] members)
	{
		// GuildSeq is set first, so the pushed info and members with seq 100 belong to the
		// player's guild, and MyGuildInst has something to resolve to. GuildWarTests reuses this
		// helper.
		inven.GuildSeq = 100;
		inven.Push_GuildInfo(new NetGuildInfo { guild_seq = 100, guild_name = "Oak" });
		inven.Push_GuildMembers(100, members);
		return inven.MyGuildInst;
	}

	// The join screen lists the recommended guilds, asked for at most once a minute.
	[Fact]
	public void RecommendListFillsTheJoinScreenOncePerMinute()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			// Two guilds, so the wait below ends only when the whole list has been taken in.
			server.On("GuildRecommendList", req => new { guild_list = new[] { new { guild_seq = 11, guild_name = "Elm" }, new { guild_seq = 12, guild_name = "Ash" } } });

			// The first call within the minute sends a request. The same call at the end of the
			// test returns false because the list was fetched moments ago.
			Assert.True(inven.Request_GuildRecommendList());
			Frames.RunUntil(() => inven.Recommends.Count == 2);

			Assert.Equal(new ulong[] { 11, 12 }, inven.Recommends.Select(g => g.guild_seq));
			// A recommended guild is also registered as a guild instance, so Find_GuildInst
			// resolves seq 12 to "Ash".
			Assert.Equal("Ash", inven.Find_GuildInst(12).GuildName);
			Assert.False(inven.Request_GuildRecommendList());
		}
	}

	// Joining an open guild makes it the player's guild; a refused join leaves the player guildless.
	[Fact]
	public void JoiningAnOpenGuildSetsThePlayersGuildOnlyWhenTheServerAccepts()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			// The first join reply carries an error code, so no guild may be set and the error's
			// name must appear in the OK message box.
			server.On("GuildJoinPublic", req => new { ret_code = (int)WebResultCode.ERROR_GUILD_PERMISSION });
			server.On("GuildRecommendList", req => new { guild_list = new[] { new { guild_seq = 12 } } });

			session.StartCoroutine(session.Process_GuildJoinPublic(12, 500));
			// RunUntil waits on this recommend reply rather than on the join reply itself, and the
			// guild checks follow once it has arrived.
			inven.Request_GuildRecommendList();
			Frames.RunUntil(() => inven.Recommends.Count == 1);
			Assert.False(inven.ExistGuild);
			Assert.Contains("ERROR_GUILD_PERMISSION", DialogShell.Text(NOkMessageBox.sm_OkMessageBox));
			// The second argument to Process_GuildJoinPublic is sent as battle_point.
			Assert.Equal(500, (int)server.Request("GuildJoinPublic")["battle_point"]);

			// An empty reply, with no ret_code, counts as success and makes guild 12 the player's
			// guild.
			server.On("GuildJoinPublic", req => new { });
			session.StartCoroutine(session.Process_GuildJoinPublic(12, 500));
			Frames.RunUntil(() => inven.ExistGuild);
			Assert.Equal(12ul, inven.GuildSeq);
		}
	}

	// The member list gives the player their grade; a submaster holds only the permissions granted.
	[Fact]
	public void MemberListSetsThePlayersGradeAndSubMasterPermissionsLimitAuthority()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			JoinOak(inven);
			// Of the two rows, only the one named "Me" matches the nickname set in Start, so the
			// player's grade becomes SubMaster and user_seq 1 becomes the master.
			server.On("GuildMemberList", req => new { guild_members = new[] {
				new { user_seq = 1, user_nickname = "Boss", guild_member_grade = NGuildGrade.Master },
				new { user_seq = 2, user_nickname = "Me", guild_member_grade = NGuildGrade.SubMaster } } });
			server.On("GuildSubMasterPermission", req => new { permission = new { deportation = true, gold = false } });

			Assert.True(inven.Request_GuildMemberList(100));
			Assert.True(inven.Request_GuildSubMasterPermission());
			// The wait ends on the permission reply, and the member checks below then hold too.
			Frames.RunUntil(() => inven.GuildPermission.deportation);

			Assert.Equal(2, inven.MyGuildInst.Member_Count);
			Assert.Equal(NGuildGrade.SubMaster, inven.GuildGrade);
			Assert.Equal(1ul, inven.GetMasterUserSeq());
			// As a SubMaster the player has exactly the flags granted: deportation true gives
			// Deportation authority, gold false denies Gold.
			Assert.True(inven.HaveAuthority(NGuildAuthority.Deportation));
			Assert.False(inven.HaveAuthority(NGuildAuthority.Gold));
			// A second member list request for the same guild right after the first sends nothing.
			Assert.False(inven.Request_GuildMemberList(100));
		}
	}

	// Ranking pages: sorted by rank, the player's guild takes its rank, paging asks for the next ten.
	[Fact]
	public void RankingPagesAreSortedAndPageByTen()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			JoinOak(inven);
			// Only start_rank 1 gets the first page. Any other start rank gets the one-guild page
			// starting at rank 11.
			server.On("GuildRankList", req => (int)req["start_rank"] == 1
				? new { guild_list = new[] { new { guild_seq = 7, rank = 2 }, new { guild_seq = 100, rank = 3 }, new { guild_seq = 9, rank = 1 } } }
				: new { guild_list = new[] { new { guild_seq = 5, rank = 11 } } });

			// The reply lists ranks 2, 3, 1 out of order. RankList must come out sorted 1, 2, 3,
			// and guild 100, the player's own, takes rank 3.
			Assert.True(inven.Request_GuildRankList());
			Frames.RunUntil(() => inven.GetRankListCount == 3);
			Assert.Equal(new uint[] { 1, 2, 3 }, inven.RankList.Select(g => g.rank));
			Assert.Equal(3u, inven.MyGuildInst.Rank);
			// Paging back from the first page (-1) sends nothing.
			Assert.False(inven.Request_GuildRankList(-1));

			// Paging forward asks the other page, whose first rank is 11, and GetRankPage then
			// reports page 2.
			Assert.True(inven.Request_GuildRankList(5));
			Frames.RunUntil(() => inven.GetFirstRank == 11);
			Assert.Equal(2, inven.GetRankPage);
		}
	}

	// The guild log pages on from the entries held, skips entries it already has, and shows the newest first.
	[Fact]
	public void GuildLogPagesOnSkippingDuplicatesNewestFirst()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			JoinOak(inven);
			DateTime t = new DateTime(2026, 1, 1, 12, 0, 0);
			// The first request carries no idx. A later one carries the number of entries already
			// held.
			server.On("GuildHistory", req => req["idx"] == null
				? new { guild_history_list = new[] { new { reg_time = t, History_Data = "a" }, new { reg_time = t.AddHours(1), History_Data = "b" } } }
				: new { guild_history_list = new[] { new { reg_time = t.AddHours(1), History_Data = "b" }, new { reg_time = t.AddHours(2), History_Data = "c" } } });

			Assert.True(inven.Request_GuildHistory(true));
			Frames.RunUntil(() => inven.GuildHistoryList != null && inven.GuildHistoryList.Count == 2);
			// Once the log is held, the plain request sends nothing. Paging on goes through
			// Process_GuildHistoryList instead.
			Assert.False(inven.Request_GuildHistory());

			session.StartCoroutine(session.Process_GuildHistoryList());
			Frames.RunUntil(() => inven.GuildHistoryList.Count == 3);
			// Two entries were held, so idx is 2. The reply repeats "b", which is skipped, giving
			// 3 entries rather than 4, ordered newest reg_time first: c, b, a.
			Assert.Equal(2, (int)server.Requests.Last(r => r.Key == "GuildHistory").Value["idx"]);
			Assert.Equal(new[] { "c", "b", "a" }, inven.GuildHistoryList.Select(h => h.History_Data));
		}
	}

	// Attendance raises the guild's exp and the player's contribution; an unclaimed reward shows until claimed.
	[Fact]
	public void AttendanceUpdatesTheGuildAndRewardsStayClaimableUntilTaken()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			NetGuildMemberInfo me = new NetGuildMemberInfo { user_seq = 2, user_nickname = "Me" };
			// The player's member record is passed in by reference, so the attendance reply's
			// contributiveness shows up on me.
			NGuildInstance guild = JoinOak(inven, me);
			server.On("GuildAttendence", req => new { result = 1, guild_exp = 640, contributiveness = 7, rank_point = 30 });
			server.On("GuildRewardInfo", req => new { isGetAttendenceReward = 0, isGetContributivenessReward = 1, isTaxReward = 1 });

			Assert.True(inven.Request_Guild_AttendenceAndRewardInfo());
			// Both replies must have arrived before the checks: IsReward comes from the reward
			// info, and Exp comes from the attendance reply.
			Frames.RunUntil(() => inven.IsReward && guild.Exp == 640);

			// Guild exp 640 gives level 3.
			Assert.Equal(3, guild.Level);
			Assert.Equal(30u, guild.RankPoint);
			Assert.Equal(7u, me.contributiveness);
			// isGetContributivenessReward 1 means that reward was already taken, so the flag stays
			// false. isGetAttendenceReward 0 is the one still open, which keeps IsReward true
			// until the claim below.
			Assert.False(inven.m_IsContributivenessReward);
			Assert.False(inven.Request_Guild_AttendenceAndRewardInfo());

			session.StartCoroutine(session.Process_GuildAttendenceReward());
			Frames.RunUntil(() => !inven.IsReward);
		}
	}

	// Sending guild gold stores the server's guild gold, and the send count only for a member allowed to send.
	[Fact]
	public void GoldSendTakesTheServersTotalsAndCountsOnlyForAMemberWithGoldAuthority()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			NetGuildMemberInfo me = new NetGuildMemberInfo { user_seq = 2, user_nickname = "Me" };
			NGuildInstance guild = JoinOak(inven, me);
			// Normal grade has no gold authority: the guild gold from po_gold is stored, but
			// send_cnt is not copied to the member.
			inven.GuildGrade = NGuildGrade.Normal;
			server.On("GuildGoldSend", req => new { po_gold = 4000, send_cnt = 1 });

			session.StartCoroutine(session.Process_GuildGoldSend(7, 1000, "Boss"));
			Frames.RunUntil(() => guild.Gold == 4000);
			Assert.Equal(0, me.gold_send_cnt);
			// The second argument to Process_GuildGoldSend is sent as gold.
			Assert.Equal(1000, (int)server.Request("GuildGoldSend")["gold"]);

			// As Master the player holds gold authority, so send_cnt 2 is copied to the member
			// record.
			inven.GuildGrade = NGuildGrade.Master;
			server.On("GuildGoldSend", req => new { po_gold = 3000, send_cnt = 2 });
			session.StartCoroutine(session.Process_GuildGoldSend(7, 1000, "Boss"));
			Frames.RunUntil(() => guild.Gold == 3000);
			Assert.Equal(2, me.gold_send_cnt);
		}
	}

	// Lab info merges the labs, always holds a castle lab, and counts labs in research; research takes the server's gold.
	[Fact]
	public void LabInfoAndResearchKeepTheLabsAndTheGuildGold()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			NGuildInstance guild = JoinOak(inven);
			// The reply holds only a training lab in research. The castle lab is added anyway, at
			// level 1, and NewLab counts the one lab in research.
			server.On("GuildLabInfo", req => new { labInfoList = new[] { new { labType = NGuildLaboratory.Training, labLevel = 4, labState = NGuildLabState.Research } } });
			server.On("GuildLabResearch", req => new { guildGold = 9000, labInfo = new { labType = NGuildLaboratory.Castle, labLevel = 2, labState = NGuildLabState.Research } });

			Assert.True(inven.Request_GuildLabInfo(true));
			Frames.RunUntil(() => inven.FindGuildLabinfo(NGuildLaboratory.Castle) != null);
			Assert.Equal(1, inven.FindGuildLabinfo(NGuildLaboratory.Castle).labLevel);
			Assert.Equal(1, inven.NewLab);

			// The research reply puts the castle lab into research at level 2, which brings NewLab
			// to 2. The guild gold becomes the reply's guildGold, and the list stays at two labs.
			session.StartCoroutine(session.Process_GuildLabResearch(NGuildLaboratory.Castle, 2));
			Frames.RunUntil(() => inven.NewLab == 2);
			Assert.Equal(9000ul, guild.Gold);
			Assert.Equal(2, inven.FindGuildLabinfo(NGuildLaboratory.Castle).labLevel);
			Assert.Equal(2, inven.GuildLabInfo.Count);
		}
	}

	// Research prices: the castle lab has its own base and multiplier; skills have theirs.
	[Fact]
	public void ResearchPricesFollowTheirTables()
	{
		// Castle level 2 costs 70000 and training level 2 costs 40000, so the two labs use
		// different tables. Skill research at level 3 costs 60000.
		Assert.Equal(70000u, NGuildInven.GuildLabResearchGold(NGuildLaboratory.Castle, 2));
		Assert.Equal(40000u, NGuildInven.GuildLabResearchGold(NGuildLaboratory.Training, 2));
		Assert.Equal(60000u, NGuildInven.GuildSkillResearchGold(3));
	}

	// Training slots come from the training lab level; sending a card in fills a slot, ending frees it.
	[Fact]
	public void TrainingSlotsFillAndFreeAsCardsGoInAndOut()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			JoinOak(inven);
			Frames.Spawn<NCardTroopInven>();
			// Training lab level 4 sets how many training slots there are. The checks below show
			// exactly two: with card 501 in training, one is still empty, and adding 502 leaves
			// none.
			inven.UpdateGuildLabinfo(new[] { new NetGuildLabInfo { labType = NGuildLaboratory.Training, labLevel = 4 } });
			server.On("GuildTrainingInfo", req => new { trainingInfoList = new[] { new { cardSeq = 501, trainingEnterDate = DateTime.Now } } });
			server.On("GuildCardSendTraining", req => new { trainingEnterDate = DateTime.Now });

			Assert.True(inven.Request_GuildTrainingInfo());
			Frames.RunUntil(() => inven.TrainingInfoList != null && inven.TrainingInfoList.Count == 1);
			Assert.True(inven.IsEmptyGuildTrainSlot());
			Assert.Equal(1, inven.GetGuildTrainSlotCount());

			// The second argument 1 sends the card into training. 0 below takes 501 out, which
			// frees a slot again.
			session.StartCoroutine(session.Process_GuildCardSendTraining(502, 1));
			Frames.RunUntil(() => inven.FindGuildTraininfo(502) != null);
			Assert.False(inven.IsEmptyGuildTrainSlot());

			session.StartCoroutine(session.Process_GuildCardSendTraining(501, 0));
			Frames.RunUntil(() => inven.FindGuildTraininfo(501) == null);
			Assert.True(inven.IsEmptyGuildTrainSlot());
		}
	}

	// Sending troops records the chosen cards and refreshes the castle with the war hours.
	[Fact]
	public void SendingTroopsRecordsTheCardsAndRefreshesTheCastle()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = Start(server, out session);
			JoinOak(inven);
			server.On("GuildCardSend", req => new { });
			server.On("GuildCastleInfo", req => new { guild_war_start_hour = 20, guild_war_end_hour = 22, guild_war_end_minute = 30 });

			// Zero and the repeated 701 are dropped, so MySendTroops holds 701 and 702 in order.
			session.StartCoroutine(session.Process_GuildCardSend(new ulong[] { 701, 0, 702, 701 }));
			// After the send, castle info is requested for the player's guild 100. The wait ends
			// when its war end hour 22 is stored.
			Frames.RunUntil(() => inven.m_Guild_war_end_hour == 22);

			Assert.Equal(new ulong[] { 701, 702 }, inven.MySendTroops);
			Assert.Equal(100, (int)server.Request("GuildCastleInfo")["guild_seq"]);
			// The reply has no start minute, so it is 0, and minutes are not zero-padded: "20:0 -
			// 22:30".
			Assert.Equal("20:0 - 22:30", inven.GetGuildEnableTime());
		}
	}

	// Gate levels and gate hp follow their squared tables and clamp at both ends.
	[Fact]
	public void GateLevelAndHpFollowTheirTables()
	{
		Frames.Reset();
		Frames.Spawn<NDataManager>();
		// The asserted thresholds fit 512 × (level − 1)²: 511 is still level 1, 512 is level 2,
		// and 2048 = 512 × 4 is level 3. ulong.MaxValue clamps to level 50.
		Assert.Equal(1, NDataManager.GetGuildGateLevel(511));
		Assert.Equal(2, NDataManager.GetGuildGateLevel(512));
		Assert.Equal(3, NDataManager.GetGuildGateLevel(2048));
		Assert.Equal(50, NDataManager.GetGuildGateLevel(ulong.MaxValue));
		// Max hp is level² × 4000 with the level clamped to 1..50: level 0 gives 1 × 4000, level 3
		// gives 9 × 4000 = 36000, and level 99 gives 50² × 4000.
		Assert.Equal(4000, NDataManager.GetGateMaxHp(0));
		Assert.Equal(36000, NDataManager.GetGateMaxHp(3));
		Assert.Equal(50 * 50 * 4000, NDataManager.GetGateMaxHp(99));
	}
}
