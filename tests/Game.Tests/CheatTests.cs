/*
 * Chat-console cheats: parsing into a command, the check on the user's type, the clamping of
 * values and the round trip to the server. Net cheats are sent as a comma-joined zCheat string;
 * the fake server echoes that string back, and the balance changes only once the reply has been
 * applied. Local cheats such as god mode run without any server.
 */
using NCheat;
using Xunit;

// Developer cheats typed in the chat console, parsed by NCheatCommander and run by NCheatManager.
public class CheatTests
{
	/// <summary>
	/// Cheats run or are ignored depending on this user's m_UserType.
	/// </summary>
	static NUserInstance Commander(UserType type, long gold)
	{
		NUserInstance user = Frames.Spawn<NUserInstance>();
		user.m_UserType = type;
		user.Gold = gold;
		return user;
	}

	[Fact]
	public void NetCheatIsClampedSentAndItsReplyAppliedToTheBalance()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			NCheatManager cheat = Frames.Spawn<NCheatManager>();
			NUserInstance user = Commander(UserType.GM, 300);
			server.On("zCheat", req => new { result = (string)req["CheatString"] });

			// Taking 500 from 300 gold is cut to the balance before it is sent.
			Assert.True(cheat.TransformationCommand("/setgold -500"));
			Frames.RunUntil(() => user.Gold != 300);

			Assert.Equal("setgold,-300", (string)server.Request("zCheat")["CheatString"]);
			Assert.Equal(0, user.Gold);
		}
	}

	[Fact]
	public void SetLevelSendsTheExpDifferenceWithinTheLevelRange()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
			Frames.Spawn<NDataManager>();
			NCheatManager cheat = Frames.Spawn<NCheatManager>();
			NUserInstance user = Commander(UserType.GM, 0);
			user.UserExp = 500;
			server.On("zCheat", req => new { result = (string)req["CheatString"] });
			// top is the total exp for level 40, the cap used here.
			int top = NDataManager.GetUserLevelExp(40);

			// A level past the top is cut to the top level.
			cheat.TransformationCommand("/setlevel 99");
			Frames.RunUntil(() => user.UserExp != 500);
			// The exp difference is what gets sent: top − 500, starting from 500 exp.
			Assert.Equal("setlevel," + (top - 500), (string)server.Request("zCheat")["CheatString"]);
			Assert.Equal((uint)top, user.UserExp);
			Assert.Equal(40, user.UserLevel);

			// Level 0 counts as level 1, which has no exp.
			cheat.TransformationCommand("/setlevel 0");
			Frames.RunUntil(() => user.UserExp == 0);
		}
	}

	[Fact]
	public void OnlyCommandersRunCheatsAndGodModeToggles()
	{
		Frames.Reset();
		NCheatManager cheat = Frames.Spawn<NCheatManager>();
		NUserInstance user = Commander(UserType.Normal, 0);

		// Normal users are ignored; the same command works once the type is QA, and a second /god
		// turns it off again.
		cheat.TransformationCommand("/god");
		Assert.False(cheat.IsGod());

		user.m_UserType = UserType.QA;
		cheat.TransformationCommand("/god");
		Assert.True(cheat.IsGod());
		Assert.False(cheat.IsGod(false));
		cheat.TransformationCommand("/god");
		Assert.False(cheat.IsGod());

		// A bad game speed is refused by its checker.
		Assert.False(cheat.TransformationCommand("/gspeed 0"));
		Assert.False(cheat.TransformationCommand("hello"));
	}

	[Fact]
	public void ParserFindsTheCommandAnywhereAndJoinsItsArguments()
	{
		// Text before the slash is skipped and the double space yields no empty argument; an
		// argument index out of range reads as 0.
		NCheatCommander.NCheatCommand net = NCheatCommander.TransformationCommand("say /additem  1001 5");
		Assert.Equal("additem", net.Command);
		Assert.Equal("additem,1001,5", net.transformation);
		Assert.True(net.IsNetCheat);
		Assert.Equal(1001, net.ParamToInt32(0));
		Assert.Equal(0, net.ParamToInt32(2));

		// "/?" maps to the local eval command_list, which takes no parameters.
		NCheatCommander.NCheatCommand local = NCheatCommander.TransformationCommand("/?");
		Assert.False(local.IsNetCheat);
		Assert.Equal("command_list", local.eval);
		Assert.Equal(0, local.param_count);

		// An unknown command and an empty string both parse to null.
		Assert.Null(NCheatCommander.TransformationCommand("/nothing 1"));
		Assert.Null(NCheatCommander.TransformationCommand(""));
	}
}
