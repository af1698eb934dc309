// The host's server-name setting (no Unity type of this name): a map from a server name and port to an address
// and port on this machine, read from a hosts file (lines "<name>:<port> <address>:<port>", '#' comments).
// WWW rewrites a url's host and port through it before the request; the ProudNet replacement maps its connect.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class HostMap
	{
		static readonly Dictionary<string, KeyValuePair<string, int>> s_Map = new Dictionary<string, KeyValuePair<string, int>>(StringComparer.OrdinalIgnoreCase);

		// Reads a hosts file (adding to the lines read before); a missing file is logged and leaves the map as it is.
		public static void Load(string file)
		{
			if (!File.Exists(file)) { Debug.LogWarning("hosts file not found: " + file); return; }
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw;
				int hash = line.IndexOf('#');
				if (hash >= 0) line = line.Substring(0, hash);
				string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length < 2) continue;
				string fromHost, toHost;
				int fromPort, toPort;
				if (!Split(parts[0], out fromHost, out fromPort) || !Split(parts[1], out toHost, out toPort)) { Debug.LogWarning("hosts: bad line: " + raw); continue; }
				s_Map[fromHost + ":" + fromPort] = new KeyValuePair<string, int>(toHost, toPort);
			}
		}

		static bool Split(string s, out string host, out int port)
		{
			int colon = s.LastIndexOf(':');
			host = colon < 0 ? s : s.Substring(0, colon);
			port = 80;
			return colon < 0 || int.TryParse(s.Substring(colon + 1), out port);
		}

		// Maps a server name and port; false (both left as they are) when the map has no line for them.
		public static bool Map(ref string host, ref int port)
		{
			KeyValuePair<string, int> to;
			if (host == null || !s_Map.TryGetValue(host + ":" + port, out to)) return false;
			host = to.Key;
			port = to.Value;
			return true;
		}

		// The url with its host and port mapped (path and query kept); the url itself when the map has no line for it.
		public static string MapUrl(string url)
		{
			Uri uri;
			if (s_Map.Count == 0 || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return url;
			string host = uri.Host;
			int port = uri.Port;
			if (!Map(ref host, ref port)) return url;
			return uri.Scheme + "://" + host + ":" + port + uri.PathAndQuery;
		}
	}
}
