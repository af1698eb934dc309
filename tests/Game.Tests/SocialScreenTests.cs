using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

// The chat and guild screens, from the Player's start with the taps a player makes: two Players (Hero,
// then Mira of the same guild: replies-social-mira's logins in turn) open the chat from the guild screen's top menu,
// pick world channel 100 on the channel window's wheels and its Ok, and Mira reads Hero's line there; a guild member's
// top menu has the guild gold row, which the lobby's GoldRefresh sets from its reply; a finished training is
// collected; the item of a chat gain line opens its info with the item's name; an expedition tile's reward is taken.
[Collection("Player runs")]
public class SocialScreenTests
{
	static readonly string[] Login = { "NSceneTitleRootGui(Clone)/Touch OnClick", "type Nickname Hero", "NNicknameLoginDlg(Clone)/Login OnClick",
		"NSceneLobbyRootGui(Clone) UpdateNewMarks", "wait 1" };
	static readonly string[] ToGuildChat = { "NSceneLobbyRootGui(Clone)/Menu/Guild OnClick", "wait 2", "NOkMessageBox(Clone)/Ok OnClick",
		"NPanelTopMenu(Clone)/Table/Chat OnClick", "wait 1" };
	static readonly string[] Channel100 = { "NChatWindowV2PreFab(Clone)/ChangeChannel OnClick", "wait 1",
		"NPanelChannelWindowPreFab(Clone)/D100/Wheel/1 OnClick", "NPanelChannelWindowPreFab(Clone)/D10/Wheel/0 OnClick",
		"NPanelChannelWindowPreFab(Clone)/D1/Wheel/0 OnClick", "NPanelChannelWindowPreFab(Clone)/Ok OnClick" };

	static void WaitFor(StringBuilder log, string line)
	{
		for (int i = 0; i < 600; i++)
		{
			lock (log)
				if (log.ToString().Contains(line)) return;
			Thread.Sleep(100);
		}
		lock (log)
			Assert.Fail("no \"" + line + "\" in the servers' log:\n" + log);
	}

	static void Tap(Process player, IEnumerable<string> taps)
	{
		player.StandardInput.Write(string.Join("\n", taps) + "\n");
		player.StandardInput.Flush();
	}

	[Fact]
	public void TwoPlayersChooseOneWorldChannelByTheWindowsOkAndChatThere()
	{
		string root = PlayerStartTests.Root();
		string dir = Path.Combine(Path.GetTempPath(), "player-run-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string hosts = Path.Combine(dir, "hosts");
		File.WriteAllLines(hosts, File.ReadAllLines(Path.Combine(root, "stubs", "Player", "hosts"))
			.Select(l => l.Split('#')[0].Trim()).Where(l => l.Length > 0)
			.Select(l => l.Split(' ')[0] + " 127.0.0.1:" + PlayerStartTests.FreePort()));
		StringBuilder log = new StringBuilder();
		Process servers = PlayerStartTests.Start(root, "Servers", "--hosts \"" + hosts + "\" --replies stubs/Servers/replies-social-mira --replies stubs/Servers/replies-guild");
		servers.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
		servers.BeginOutputReadLine();
		List<Process> players = new List<Process>();
		try
		{
			WaitFor(log, "Servers:");
			foreach (string who in new[] { "77", "78" })
			{
				Process p = PlayerStartTests.Start(root, "Player", "--hosts \"" + hosts + "\" --data \"" + Path.Combine(dir, who) + "\"");
				players.Add(p);
				Tap(p, Login.Concat(ToGuildChat).Concat(Channel100));
				WaitFor(log, "user " + who + " to room 100");
			}
			Tap(players[0], new[] { "type NChatWindowV2PreFab(Clone)/ChatInput hello Mira", "NChatWindowV2PreFab(Clone)/Send OnClick", "wait 1" });
			WaitFor(log, "room 100 Hero (user 77, type 0): hello Mira");
			Tap(players[1], new[] { "wait 2", "?" });
			players.ForEach(p => p.StandardInput.Close());
			string mira = players[1].StandardOutput.ReadToEnd();
			players[0].StandardOutput.ReadToEnd();
			Assert.True(players.All(p => p.WaitForExit(60000)));

			Assert.DoesNotContain("player: no active object", mira);
			Assert.Contains("\"nick_name\":\"Mira\"", mira);
			Assert.Contains("        Grid\n          0000000000chat {OnClick_UserInfo}\n            Other\n              Icon\n              NickName \"Hero\"\n              Chat \"hello Mira\"", mira);
			Assert.DoesNotContain("NPanelChannelWindowPreFab(Clone)", mira.Substring(mira.LastIndexOf("> ?")));
		}
		finally
		{
			players.ForEach(p => { if (!p.HasExited) p.Kill(); });
			servers.Kill();
		}
	}

	[Fact]
	public void GuildGoldRefreshTrainingCollectAndChatGainItemsInfo()
	{
		string log;
		string screen = PlayerStartTests.Play(out log, new[] { "replies-chat-gain", "replies-guild" }, Login.Concat(new[] {
			"Menu/Shop OnClick", "NShopChoiceDlg(Clone)/SummonShop OnClick", "wait 2",
			"Hero/High_1_Free OnClick", "NPurchaseGuiPreFab(Clone)/Yes OnClick", "wait 3", "NSceneLotteryRootGui(Clone)/BtnClose OnClick", "wait 3",
			"Tabs/Item OnClick", "Item/High_1_Free OnClick", "NPurchaseGuiPreFab(Clone)/Yes OnClick", "wait 3",
			"NSceneLotteryRootGui(Clone)/BtnClose OnClick", "wait 3", "NSceneSummonShopRootGui(Clone)/Back OnClick", "wait 2" }).Concat(ToGuildChat).Concat(new[] {
			"NChatWindowV2PreFab(Clone)/Short/Takes OnClick", "NChatWindowV2PreFab(Clone)/Expand/Takes/Grid/0000000001chat OnClick", "wait 1", "?",
			"NPanelChatItemInfoDlgGui(Clone)/Close OnClick", "NChatWindowV2PreFab(Clone)/Close OnClick",
			"NPanelGuildLobbyDlg(Clone)/GoldRefresh OnClick", "wait 1", "?",
			"NPanelGuildLobbyDlg(Clone)/Training OnClick", "wait 2", "NGuildTrainingObj(Clone)/End/Collect OnClick", "wait 1",
			"NPanelGuildTrainStopDlg(Clone)/Stop OnClick", "wait 2" }));
		string[] screens = screen.Split("\n> ?\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();

		Assert.DoesNotContain("player: no active object", screen);
		// the gain line's item: its info dialog shows the item's name (in its detail panel, the dialog's one name label)
		Assert.Contains("NPanelChatItemInfoDlgGui(Clone)", screens[0]);
		Assert.Contains("    Info\n      pfItemInfoDetail(Clone)", screens[0]);
		Assert.Contains("        Name \"Long Bow\"", screens[0]);
		Assert.DoesNotContain("    Name\n", screens[0]);
		// the guild member's top menu: the guild gold row, set from GuildGoldInfo's reply (86,500; the guild's info says 80,000)
		Assert.Contains("NPanelTopMenu(Clone) {OnClick_ChangeToShopTicket, OnClick_ChangeToShopJewel, OnClick_ChangeToShopGold, OnNotify_Close, OnNotify_UnActive, OnClick_Close}\n    Table\n      GuildGold\n        Count \"86,500\"", screens[1]);
		Assert.Contains("[game] GuildGoldInfo {", log);
		// the finished training (hero 1004) collected: the stop request (sendType 0, left out of the request's JSON)
		Assert.Contains("[game] GuildCardSendTraining {\"cardSeq\":1004,\"session_key\"", log);
	}
}
