/*
 * Checks the friend, post, chat and guild views against a GameServerFake that records each request
 * and answers with the reply set by On. Each test resets Frames, spawns the singletons its view
 * reads, opens the view, and then alternates taps with Frames.RunUntil. RunUntil pumps engine
 * frames until a request has reached the fake or a label shows the reply's data, so the asserts
 * see the finished round trip. Session has to run before a view is opened, so that the view's
 * requests go to the fake's Url.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The friend, post, chat and guild views: each test opens the real prefab file, taps what a player
// touches (an "OnClick" sent to the button or tab, as the Player's tap does; a UIInput's value) and checks the
// request that reaches the server or what the view shows.
public class SocialViewTests
{
	/// <summary>
	/// Registers the prefab file at path with Frames.PrefabFiles so that Resources.Load finds it,
	/// then returns a new instance of the loaded prefab.
	/// </summary>
	static GameObject Open(string path)
	{
		Frames.PrefabFiles(path);
		return (GameObject)Object.Instantiate(Resources.Load(path, typeof(GameObject)));
	}

	/// <summary>
	/// If the path names no child, transform.Find returns null and the test fails with a null
	/// reference instead of tapping nothing.
	/// </summary>
	static void Tap(GameObject root, string path) { root.transform.Find(path).gameObject.SendMessage("OnClick"); }

	/// <summary>
	/// Points a fresh session at the fake server and spawns the data manager that the views read.
	/// It returns the session for callers that need it.
	/// </summary>
	static NSession Session(GameServerFake server)
	{
		NSession session = Frames.Spawn<NSession>();
		session.Set_UDW_Gameserver(server.Url);
		Frames.Spawn<NDataManager>();
		return session;
	}

	// The post box file under the path the lobby opens it by (another test registers a hand-built box there).
	static void PostBoxFile()
	{
		Frames.PrefabFiles("bundle/gui/post/NPostBoxPrefab");
		string link = Path.Combine(Resources.Folder, "social", "NPostBoxPrefab.prefab");
		Directory.CreateDirectory(Path.GetDirectoryName(link));
		// The link keeps the real prefab file reachable under Resources.Folder at the social path.
		File.CreateSymbolicLink(link, Path.Combine(Resources.AssetsFolder, "bundle/gui/post/NPostBoxPrefab.prefab"));
		// From here on, loading the bundle path goes through the social link, so the tests'
		// Instantiate builds the real post box.
		Resources.Register("bundle/gui/post/NPostBoxPrefab", () => Resources.Load("social/NPostBoxPrefab", typeof(GameObject)));
	}

	[Fact]
	public void FriendSceneAsksForTheFriendListOnOpeningAndItsRequestsTabShowsTheRequests()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			Session(server);
			Frames.Spawn<NFriendInven>();
			server.On("FriendList", req => new { friend_list = new[] { new { user_seq = "7", nick_name = "Alpha" } } });
			GameObject root = Open("bundle/gui/friend/NSceneFriendRootGuiPreFab");

			// Opening the scene asks FriendList; the wait ends once a friend row shows the reply's
			// "Alpha", while the Requests panel is still hidden.
			Frames.RunUntil(() => root.GetComponentsInChildren<NFriendInfoBaseGui>().Any(f => f.m_txtName.text == "Alpha"));
			Assert.False(root.transform.Find("Requests").gameObject.activeSelf);

			Tap(root, "Tabs/Requests");
			Assert.True(root.transform.Find("Requests").gameObject.activeSelf);
			Assert.False(root.transform.Find("Friends").gameObject.activeSelf);
			// The Requests tab needs two lists, so the wait holds until both FriendRequestRecvList
			// and FriendRecommendList have reached the fake.
			Frames.RunUntil(() => server.Request("FriendRequestRecvList") != null && server.Request("FriendRecommendList") != null);
		}
	}

	[Fact]
	public void PostBoxAsksForTheMailOnOpeningAndItsLetterTabListsTheLetters()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			Session(server);
			Frames.Spawn<NPostInven>();
			PostBoxFile();
			server.On("GetPostList", req => new { postList = new object[] {
				new { post_seq = 1, post_type = 0, sender_nick_name = "Alba", post_title = "Letter", post_text = "Hi", expire_date = DateTime.Now.AddDays(3) } } });
			GameObject box = (GameObject)Object.Instantiate(Resources.Load("bundle/gui/post/NPostBoxPrefab", typeof(GameObject)));

			// The tab is tapped only after the box's GetPostList request has reached the fake.
			Frames.RunUntil(() => server.Request("GetPostList") != null);
			Tap(box, "Tabs/Letter");
			Frames.RunUntil(() => box.transform.Find("Letters").gameObject.activeSelf
				&& box.GetComponentsInChildren<NPostObjectGui>().Any(p => p.m_txtSender.text == "Alba"));
		}
	}

	[Fact]
	public void TappingAnotherPlayersChatLineOpensTheProfileWhoseButtonSendsAFriendRequest()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			Session(server);
			DialogShell.Open();
			Frames.Spawn<NFriendInven>();
			Frames.PrefabFiles("bundle/gui/chat/NPanelChatUserInfoDlgGuiPrefab");
			GameObject line = Open("bundle/gui/chat/NChatMessengerFormPrefab");
			// as the chat group lays out a line of another player
			line.GetComponent<NChatMessengerFormGui>().UpdateGui(new tsChatData { nick_name = "Mira", seq = "78", chat = "hello", chat_type = (byte)NChatType.Normal });

			// The line's seq "78" is what the friend request later sends as friend_seq 78.
			Tap(line, "Other");
			Frames.RunUntil(() => NUserInfoDlg.sm_Instance != null);
			Assert.Equal("Mira", NUserInfoDlg.sm_Instance.m_NickName.text);
			Tap(NUserInfoDlg.sm_Instance.gameObject, "FriendReq");
			Frames.RunUntil(() => server.Request("FriendInviteSend") != null);
			Assert.Equal(78, (int)server.Request("FriendInviteSend")["friend_seq"]);
		}
	}

	[Fact]
	public void AHeroChoiceBoxInTheMailListsItsHeroesAndClaimsThePickedOne()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			Session(server);
			DialogShell.Open();
			Frames.PrefabFiles("bundle/gui/post/NPostHeroChoiceRootGui");
			// Item 4301 must be a ChoiceCardLottery for the mail's Take to open the hero choice
			// screen instead of claiming directly.
			NDataManager data = Frames.LoadTables(); // the box (Item.xml), its chance table and list, the heroes
			Assert.Equal(NItemType.ChoiceCardLottery, data.FindItemData(4301).m_ItemType);
			Frames.Spawn<NUserInstance>();
			Frames.Spawn<NCardTroopInven>();
			Frames.Spawn<NPostInven>();
			PostBoxFile();
			server.On("GetPostList", req => new { postList = new object[] {
				new { post_seq = 301, post_type = 1, post_title = "Hero choice", expire_date = DateTime.Now.AddDays(3), item_index = 4301, item_count = 1 } } });
			// The claim's reply puts card 1102 into the card inventory.
			server.On("PostTakeLottery", req => new { packages = new[] { new { RewardReposit = (int)NRewardReposit.CardInven, RewardIndex = 2, RewardGuid = 1102, RewardCount = 1 } } });
			GameObject box = (GameObject)Object.Instantiate(Resources.Load("bundle/gui/post/NPostBoxPrefab", typeof(GameObject)));

			Frames.RunUntil(() => server.Request("GetPostList") != null);
			Tap(box, "Tabs/Lottery");
			Frames.RunUntil(() => box.GetComponentsInChildren<NPostObjectGui>().Any(p => p.m_txtHeader.text == "Hero choice"));
			Tap(box.GetComponentsInChildren<NPostObjectGui>().Single().gameObject, "Take");
			// The choice screen lists the box's heroes; the wait holds until all three entries
			// exist.
			Frames.RunUntil(() => NPostHeroChoiceGui.sm_Instance != null && NPostHeroChoiceGui.sm_Instance.GetComponentsInChildren<NUpdateCardInstInfo>().Length == 3);
			GameObject choice = NPostHeroChoiceGui.sm_Instance.gameObject;
			// Taps the second entry (index 1), whose name the select label shows; that index comes
			// back as selectIndex 1.
			choice.GetComponentsInChildren<NUpdateCardInstInfo>()[1].gameObject.SendMessage("OnClick");
			Assert.Equal("Mira the Apprentice", NPostHeroChoiceGui.sm_Instance.m_TxSelectName.text);
			Tap(choice, "Select");
			Frames.RunUntil(() => NMessageBoxYesNo.sm_Instance != null);
			Tap(NMessageBoxYesNo.sm_Instance.gameObject, "Yes");
			// The claim is sent only after the yes/no box's Yes, with the mail's post_seq 301 as
			// postSeq.
			Frames.RunUntil(() => server.Request("PostTakeLottery") != null);
			Assert.Equal(301, (int)server.Request("PostTakeLottery")["postSeq"]);
			Assert.Equal(1, (int)server.Request("PostTakeLottery")["selectIndex"]);
		}
	}

	// A member enters the guild scene holding only the guild's seq; the lobby asks for the guild itself.
	[Fact]
	public void GuildLobbyOfAMemberShowsThePlayersGuildOnEntry()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = GuildTests.Start(server, out session);
			// Only the seq is known, as after login, so the lobby must fetch GuildInfo for seq 5
			// itself.
			inven.GuildSeq = 5;	// from the login
			server.On("GuildInfo", req => new { guild_info = new { guild_seq = 5, guild_name = "Lantern", guild_master_nickname = "Hero" } });
			GameObject lobby = Open("bundle/gui/guild/NPanelGuildLobbyDlg");

			Frames.RunUntil(() => lobby.transform.Find("Info/Master").GetComponent<UILabel>().text == "Hero");
			Assert.Equal(5, (int)server.Request("GuildInfo")["guild_seq"]);
			Assert.Contains("Lantern", lobby.transform.Find("Info/Name").GetComponent<UILabel>().text);
			// Handling the reply also stores the guild instance in the inventory.
			Assert.NotNull(inven.MyGuildInst);
		}
	}

	[Fact]
	public void AGuildNameEditedAfterItsCheckIsUncheckedAgain()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			GuildTests.Start(server, out session);
			Frames.Spawn<NConstants>();
			Frames.Spawn<NBadWordManager>();
			GameObject dlg = Open("bundle/gui/guild/NPanelGuildCreateDlg");
			UIToggle isChecked = dlg.transform.Find("NameChecked").GetComponent<UIToggle>();
			UIInput name = dlg.transform.Find("Name").GetComponent<UIInput>();
			// Runs one engine frame before the name is set.
			EngineLoop.RunFrame();

			name.value = "Oak";
			Tap(dlg, "CheckName");
			Frames.RunUntil(() => isChecked.value);
			Assert.Equal("Oak", (string)server.Request("GuildNameCheck")["guild_name"]);
			// Editing the value clears the toggle at once, with no frame run, so a changed name
			// needs a new GuildNameCheck.
			name.value = "Oak2";
			Assert.False(isChecked.value);
		}
	}

	[Fact]
	public void GuildDungeonTabsSwitchBetweenTrainingAndDungeon()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			GuildTests.Start(server, out session).GuildSeq = 5;
			Frames.Spawn<NCardTroopInven>();
			Frames.PrefabFiles("bundle/gui/hero/NHeroDeckInvenGuiPrefab");
			GameObject dlg = Open("bundle/gui/guild/NPanelGuildDungeonDlg");
			// The dialog opens on the Training tab and asks GuildTrainingInfo for the guild of seq
			// 5.
			Frames.RunUntil(() => server.Request("GuildTrainingInfo") != null);
			Assert.True(dlg.transform.Find("Training").gameObject.activeSelf);

			Tap(dlg, "Tabs/Dungeon");
			Assert.True(dlg.transform.Find("Dungeon").gameObject.activeSelf);
			Assert.False(dlg.transform.Find("Training").gameObject.activeSelf);
			// The tab switches both the shown panel and the dialog's mode.
			Assert.Equal(NPanelGuildDungeonDlg.NGuildDungeonMode.Dungeon, NPanelGuildDungeonDlg.sm_Instance.GuildDungeonMode);
		}
	}
}
