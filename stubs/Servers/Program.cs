// Stands in for the game's servers, all on this machine: the update server, the CDN, the game server, the chat
// server and the web pages. It listens on the local address of each line of the hosts file (stubs/Player/hosts):
// names starting with "chat" are the chat server (ProudNet frames, ChatServer.cs), all others HTTP (HttpServer.cs),
// where each request's role is told by its method and path. It holds no game rules.
// Usage: Servers [--hosts <file>] [--replies <folder>]...   (Ctrl-C stops it; several --replies folders are searched in order)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		string root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory);
		if (root == null)
		{
			Console.Error.WriteLine("Servers: no repo root (a folder holding Assets and stubs) above the current or program folder");
			return 1;
		}
		string hosts = Path.Combine(root, "stubs", "Player", "hosts");
		List<string> replyFolders = new List<string>();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--hosts") hosts = Path.GetFullPath(args[i + 1]);
			else if (args[i] == "--replies") replyFolders.Add(Path.GetFullPath(args[i + 1]));
			else { Console.Error.WriteLine("Servers: unknown setting " + args[i]); return 1; }
		}
		if (!File.Exists(hosts))
		{
			Console.Error.WriteLine("Servers: no hosts file " + hosts);
			return 1;
		}

		string servers = Path.Combine(root, "stubs", "Servers");
		replyFolders.Add(Path.Combine(servers, "replies"));

		Cdn cdn = new Cdn(Path.Combine(root, "Assets", "bundle"));
		GameServer game = new GameServer(replyFolders);
		HttpServer http = new HttpServer(Path.Combine(servers, "status.json"), replyFolders, Path.Combine(servers, "www"), cdn, game);
		ChatServer chat = new ChatServer();

		// One listener per distinct local address and port; a line's name tells the role.
		Dictionary<string, List<string>> httpPorts = new Dictionary<string, List<string>>();
		Dictionary<string, List<string>> chatPorts = new Dictionary<string, List<string>>();
		foreach (string raw in File.ReadAllLines(hosts))
		{
			string line = raw.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			string[] cols = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (cols.Length < 2) continue;
			Dictionary<string, List<string>> ports = cols[0].StartsWith("chat", StringComparison.OrdinalIgnoreCase) ? chatPorts : httpPorts;
			List<string> names;
			if (!ports.TryGetValue(cols[1], out names)) ports[cols[1]] = names = new List<string>();
			names.Add(cols[0]);
		}

		List<string> summary = new List<string>();
		try
		{
			foreach (KeyValuePair<string, List<string>> p in httpPorts)
			{
				http.Listen(EndPoint(p.Key));
				summary.Add("http " + p.Key + " (" + string.Join(",", p.Value) + ")");
			}
			foreach (KeyValuePair<string, List<string>> p in chatPorts)
			{
				chat.Listen(EndPoint(p.Key));
				summary.Add("chat " + p.Key + " (" + string.Join(",", p.Value) + ")");
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("Servers: cannot listen: " + e.Message);
			return 1;
		}
		int bundles = cdn.Pack().Count;
		Console.WriteLine("Servers: " + string.Join("; ", summary) + "; " + bundles + " bundles from Assets/bundle; replies " + string.Join(", ", replyFolders) + "; hosts " + hosts);

		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
		stop.WaitOne();
		return 0;
	}

	static string FindRoot(string dir)
	{
		for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			if (Directory.Exists(Path.Combine(d.FullName, "Assets")) && Directory.Exists(Path.Combine(d.FullName, "stubs")))
				return d.FullName;
		return null;
	}

	static IPEndPoint EndPoint(string addressAndPort)
	{
		int colon = addressAndPort.LastIndexOf(':');
		return new IPEndPoint(IPAddress.Parse(addressAndPort.Substring(0, colon)), int.Parse(addressAndPort.Substring(colon + 1)));
	}

	/// <summary> One log line on stdout (the servers' threads write at once). </summary>
	public static void Log(string line)
	{
		lock (typeof(Program))
			Console.WriteLine(line);
	}
}
