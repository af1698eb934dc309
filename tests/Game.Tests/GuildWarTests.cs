using Xunit;

// Guild war, through the matching, war info and castle requests and a loopback server.
public class GuildWarTests
{
	// Matching that finds an opponent at once pays the fee and fetches the war, which registers the enemy guild.
	[Fact]
	public void MatchingWithAnOpponentLoadsTheWarAndTheEnemyGuild()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = GuildTests.Start(server, out session);
			NGuildInstance guild = GuildTests.JoinOak(inven);
			server.On("GuildWarMatching", req => new { matchGuildSeq = 200, po_gold = 500 });
			server.On("GuildWarInfo", req => new { netGuildWarInfo = new { enemy_guild_seq = 200, enemy_guild_name = "Elm" }, war_state = NGuildWarState.Ready });

			session.StartCoroutine(session.Process_GuildWarMatching());
			Frames.RunUntil(() => inven.WarState == NGuildWarState.Ready);

			Assert.Equal(500ul, guild.Gold);
			Assert.Equal(200ul, inven.EnemyGuildSeq);
			Assert.Equal("Elm", inven.Find_GuildInst(200).GuildName);
		}
	}

	// Without an opponent the guild waits in the queue (no war info asked); cancelling returns it to no war.
	// A castle poll that finds the war started shortens the refresh delay and reloads the war.
	[Fact]
	public void QueueingCancellingAndTheCastlePollFollowTheWarState()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = GuildTests.Start(server, out session);
			GuildTests.JoinOak(inven);
			server.On("GuildWarMatching", req => new { matchGuildSeq = 0 });
			server.On("GuildWarMatchingCancle", req => new { });

			session.StartCoroutine(session.Process_GuildWarMatching());
			Frames.RunUntil(() => inven.WarState == NGuildWarState.Matching);
			session.StartCoroutine(session.Process_GuildWarMatchingCancle());
			Frames.RunUntil(() => inven.WarState == NGuildWarState.None);
			Assert.Null(server.Request("GuildWarInfo"));

			server.On("GuildCastleInfo", req => new { state = NGuildWarState.War });
			server.On("GuildWarInfo", req => new { netGuildWarInfo = new { enemy_guild_seq = 200 }, war_state = NGuildWarState.War });
			Assert.True(inven.Request_GuildCastleInfo());
			Frames.RunUntil(() => inven.WarState == NGuildWarState.War);
			Assert.Equal(NConstantsCS.GuildWarDefine.GUILD_STATE_WAR_DELAYTIME, inven.CastleRefreshDelayTime);
		}
	}
}
