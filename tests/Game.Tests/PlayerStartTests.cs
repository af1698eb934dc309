using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The start as a player runs it: the servers' stand-in and the Player (stubs/Player with its scene files), each its
// own process on free local ports. The Player goes untouched from the first scene through logo and patch (status from
// the update stand-in, bundles from the CDN stand-in, tables from Assets/bundle/xml) to the title; a tap logs in
// "Hero"; lobby loading leads to the lobby, which shows the name and currencies of the replies and joins the chat;
// the back key's quit box quits.
// The Player-run tests (this class and the view tests) share one collection: they run one after another, each run
// being two processes, beside the in-process tests.
[Collection("Player runs")]
public class PlayerStartTests
{
	internal static string Root()
	{
		DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(d.FullName, "Assets")) || !Directory.Exists(Path.Combine(d.FullName, "stubs")))
			d = d.Parent;
		return d.FullName;
	}

	internal static Process Start(string root, string project, string args)
	{
		// the stand-ins' build output beside the tests' own (same configuration)
		string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
		string dll = Path.Combine(root, "stubs", project, "bin", config, "net10.0", project + ".dll");
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args)
		{
			WorkingDirectory = root, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
		};
		return Process.Start(psi);
	}

	static readonly HashSet<int> s_Handed = new HashSet<int>();
	static readonly Random s_Random = new Random();

	// a free port below the system's ephemeral range (whose ports the other tests' listeners and every connection's
	// own end are given, so one probed there may be taken before the servers listen), not handed out before in this run
	internal static int FreePort()
	{
		lock (s_Handed)
			while (true)
			{
				int port = s_Random.Next(20000, 32000);
				if (s_Handed.Contains(port)) continue;
				TcpListener probe = new TcpListener(IPAddress.Loopback, port);
				try { probe.Start(); }
				catch (SocketException) { continue; }
				probe.Stop();
				s_Handed.Add(port);
				return port;
			}
	}

	// A run of the servers' stand-in (the reply folders of stubs/Servers given are searched first, in order) and the
	// Player, each its own process on free local ports: the taps go in, the Player's whole output comes back and the
	// servers' log through `log`.
	internal static string Play(out string log, string[] replies, IEnumerable<string> taps)
	{
		string root = Root();
		string dir = Path.Combine(Path.GetTempPath(), "player-run-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// the Player's hosts, each local address on a free port
		string hosts = Path.Combine(dir, "hosts");
		File.WriteAllLines(hosts, File.ReadAllLines(Path.Combine(root, "stubs", "Player", "hosts"))
			.Select(l => l.Split('#')[0].Trim()).Where(l => l.Length > 0)
			.Select(l => l.Split(' ')[0] + " 127.0.0.1:" + FreePort()));
		Process servers = Start(root, "Servers", "--hosts \"" + hosts + "\"" + string.Concat(replies.Select(r => " --replies stubs/Servers/" + r)));
		string screen;
		try
		{
			Assert.StartsWith("Servers:", servers.StandardOutput.ReadLine());
			Process player = Start(root, "Player", "--hosts \"" + hosts + "\" --data \"" + Path.Combine(dir, "data") + "\"");
			player.StandardInput.Write(string.Join("\n", taps) + "\n");
			player.StandardInput.Close();
			screen = player.StandardOutput.ReadToEnd();
			Assert.True(player.WaitForExit(120000));
		}
		finally
		{
			servers.Kill();
		}
		log = servers.StandardOutput.ReadToEnd();
		return screen;
	}

	[Fact]
	public void PlayerGoesFromTheFirstSceneThroughPatchAndTitleToTheLobby()
	{
		string log;
		string screen = Play(out log, new string[0], new[] {
			"wait 5", "NSceneTitleRootGui(Clone)/Touch OnClick", "type Nickname Hero", "NNicknameLoginDlg(Clone)/Login OnClick",
			"NSceneLobbyRootGui(Clone) UpdateNewMarks", "wait 2", "?", "NApplication QuestionAppQuit", "wait 1", "?",
			"NPanelMessageBoxAppQuit(Clone)/Quit OnClick", "wait 5" });

		Assert.DoesNotContain("player: no active object", screen);
		Assert.Contains("NickName \"Hero\"", screen);
		Assert.Contains("Gold\n        Count \"12,000\"", screen);
		Assert.Contains("Ruby\n        Count \"300\"", screen);
		Assert.Contains("NPanelMessageBoxAppQuit(Clone)", screen);
		Assert.Contains("log: Application.Quit", screen);
		Assert.DoesNotContain("player: end of input", screen);	// the quit box's quit ended it, not the input
		foreach (string line in new[] { "[udw] GET", "[cdn] GET Windows/assets/bundle/xml.abdf", "[game] UserLogin", "[game] CardInvenInfo", "logon user 77" })
			Assert.Contains(line, log);
	}
}
