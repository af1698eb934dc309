/*
 * Account flows are checked against GameServerFake, and each test first clears the frame loop with
 * Frames.Reset. The server tests point NSession at the fake's URL, register a canned reply for
 * each request name and start a session coroutine. They step frames with RunUntil until its effect
 * shows, then check the recorded request and the state the reply left. The slang filter and the
 * level curve need no server.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

// Login. Nickname registration and the slang filter. Account skills and the user level curve.
public class AccountTests
{
	/// <summary>
	/// Spawns the constants, guild, stage and troop managers beside the user instance and returns
	/// that instance, whose fields the tests check after a reply is applied.
	/// </summary>
	static NUserInstance Account()
	{
		Frames.Spawn<NConstants>();
		Frames.Spawn<NGuildInven>();
		Frames.Spawn<NStageInstance>();
		Frames.Spawn<NCardTroopInven>();
		return Frames.Spawn<NUserInstance>();
	}

	/// <summary>
	/// From this reply the test expects LastSessionKey to keep the text before the colon
	/// ("4321:token" gives "4321"), OnlyDay to give pushDay 1 and pushNight 0, and chatServer[0]
	/// with its port to become the community server.
	/// </summary>
	static object LoginReply(string sessionKey)
	{
		return new
		{
			session_key = sessionKey,
			push_alram = PushRecvCode.OnlyDay,
			guild_seq = 10,
			user_info = new { nick_name = "Hero", user_exp = 300 },
			master_card = (object)null,
			chatServer = new[] { "10.0.0.1" },
			chatServerPort = 1700,
			chatGuildServer = new[] { "g0", "g1", "g2", "g3" },
			chatGuildServerPort = 1800,
		};
	}

	[Fact]
	public void LoginStoresTheSessionUserAndServerChoices()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			NUserInstance user = Account();
			server.On("UserLogin", req => LoginReply("4321:token"));

			// The coroutine advances only as frames are stepped, so RunUntil drives it until the
			// login flag is set.
			session.StartCoroutine(session.Process_UserLogin("social-7"));
			Frames.RunUntil(() => NConfigManager.IsUserLogined);

			JObject request = server.Request("UserLogin");
			Assert.Equal("social-7", (string)request["social_id"]);
			Assert.Equal(1, (int)request["last_troop_num"]);
			Assert.Equal("4321:token", session.SessoinKey);
			Assert.Equal("4321", NConfigManager.LastSessionKey);
			Assert.Equal(1, NConfigManager.pushDay);
			Assert.Equal(0, NConfigManager.pushNight);
			Assert.Equal("Hero", user.BaseInfo.nick_name);
			Assert.Equal("10.0.0.1", session.CommunityServerIP);
			Assert.Equal(1700, session.CommunityServerPort);
			// Guild 10 on four guild chat servers takes server 10 % 4.
			Assert.Equal("g2", session.ChatGuildServerIP);
		}
	}

	[Fact]
	public void LoginWithoutAUserIdOrForALeftAccountSetsNoUser()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			// The dialog host lets the failed login's OK box open and its text be read with
			// DialogShell.Text.
			DialogShell.Open();
			NUserInstance user = Account();

			// A session key whose user id part is 0 is a failed login.
			server.On("UserLogin", req => LoginReply("0:token"));
			session.StartCoroutine(session.Process_UserLogin("social-7"));
			Frames.RunUntil(() => NOkMessageBox.sm_OkMessageBox != null);
			Assert.Equal("ERROR_DB_RS_NULL", DialogShell.Text(NOkMessageBox.sm_OkMessageBox));
			Assert.False(NConfigManager.IsUserLogined);
			Assert.Equal("", user.BaseInfo.nick_name);

			// A withdrawn account is offered a restore.
			server.On("UserLogin", req => new { ret_code = WebResultCode.ERROR_LEAVE_ACCOUNT });
			session.StartCoroutine(session.Process_UserLogin("social-7"));
			Frames.RunUntil(() => NMessageBoxYesNo.sm_Instance != null);
			Assert.Equal("Member_Leave_Retraction", NMessageBoxYesNo.sm_Instance.MESSAGE);
			Assert.False(NConfigManager.IsUserLogined);
		}
	}

	[Fact]
	public void NicknameIsKeptOnlyWhenTheServerAcceptsIt()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			DialogShell.Open();
			NUserInstance user = Account();
			NRegistManager regist = Frames.Spawn<NRegistManager>();

			server.On("UserNickRegist", req => new { ret_code = WebResultCode.ERROR_NICK_IS_SLANG });
			session.StartCoroutine(session.Process_UserNickRegist("Rude"));
			Frames.RunUntil(() => DialogShell.Text(NOkMessageBox.sm_OkMessageBox) == "ERROR_NICK_IS_SLANG");
			Assert.Equal("", user.BaseInfo.nick_name);

			// An empty reply, with no ret_code, counts as accepted, and the requested name is
			// stored.
			server.On("UserNickRegist", req => new { });
			session.StartCoroutine(session.Process_UserNickRegist("Nice"));
			Frames.RunUntil(() => user.BaseInfo.nick_name == "Nice");
			Assert.Equal("Nice", user.BaseInfo.nick_name);
			// Registration goes on into the lobby.
			Assert.Equal(NSceneStage.SceneStage_Lobby, session.GetSceneStage(0));
		}
	}

	[Fact]
	public void SlangFilterFindsWordsCaseSensitivelyAndStarsThemOutAnyCase()
	{
		Frames.Reset();
		NBadWordManager filter = Frames.Spawn<NBadWordManager>();
		filter.InitBadWordList(new List<string> { "darn", "heck" });

		// Detection is case sensitive: "darn" matches inside "darnit" but not inside "Darnit".
		Assert.True(filter.IsBadWordContain("oh darnit"));
		Assert.False(filter.IsBadWordContain("oh Darnit"));
		Assert.False(filter.IsBadWordContain("clean"));
		// Censoring ignores case and keeps the length: "DARN" and "heck" each become four stars,
		// and the rest of the text is untouched.
		Assert.Equal("oh ****it, what the ****", filter.CensorText("oh DARNit, what the heck"));
	}

	[Fact]
	public void LearningAnAccountSkillTakesTheServersRubyAndAdvancesTheSkill()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			NUserInstance user = Account();
			// Ruby starts at 500, but the server's after_ruby of 350 is taken as is, with no cost
			// subtracted locally; true below is sent as isRuby.
			user.Ruby = 500;
			uint skill = user.SkillIndex;
			server.On("UserSkillLearn", req => new { after_ruby = 350 });

			session.StartCoroutine(session.Process_UserSkillLearn(true));
			Frames.RunUntil(() => user.Ruby == 350);

			Assert.True((bool)server.Request("UserSkillLearn")["isRuby"]);
			Assert.Equal(skill + 1, user.SkillIndex);
		}
	}

	[Fact]
	public void UserLevelFollowsTheExpCurveUpToTheCap()
	{
		Frames.Reset();
		Frames.Spawn<NDataManager>();
		// Level 5's threshold is read from the table, so the boundary checks hold for the loaded
		// curve: exp 0 is level 1, one point short of the threshold is level 4, the threshold
		// itself is level 5, and any exp past the top gives the cap of 40.
		int level5 = NDataManager.GetUserLevelExp(5);
		Assert.Equal(0, NDataManager.GetUserLevelExp(1));
		Assert.Equal(64, NDataManager.GetUserLevelExp(2));
		Assert.Equal(1, NDataManager.GetUserLevel(0));
		Assert.Equal(4, NDataManager.GetUserLevel(level5 - 1));
		Assert.Equal(5, NDataManager.GetUserLevel(level5));
		Assert.Equal(40, NDataManager.GetUserLevel(int.MaxValue));
	}
}
