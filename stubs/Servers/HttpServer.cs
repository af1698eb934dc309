// Stands in for the game's HTTP servers on one or more local ports: a small HTTP/1.1 server on TcpListener (bound
// to the hosts file's local address, whatever Host the client names). Each request's role comes from its method and
// path: GET .../GetServiceInfo.aspx = update server (status.json), POST .../api/exposure/ = the cross-promotion
// server (a plain form; every campaign of its campIdList is attended), any other POST = game server (GameServer.cs),
// GET under the CDN path named by status.json's "ext" = CDN (Cdn.cs), any other GET = a file under the www folders
// (each --replies folder's www first, then stubs/Servers/www; query ignored), else 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class HttpServer
{
	readonly string m_StatusFile;
	readonly List<string> m_WwwFolders = new List<string>();
	readonly Cdn m_Cdn;
	readonly GameServer m_Game;

	public HttpServer(string statusFile, List<string> replyFolders, string wwwFolder, Cdn cdn, GameServer game)
	{
		m_StatusFile = statusFile;
		foreach (string folder in replyFolders)
			m_WwwFolders.Add(Path.Combine(folder, "www"));
		m_WwwFolders.Add(wwwFolder);
		m_Cdn = cdn;
		m_Game = game;
	}

	public void Listen(IPEndPoint endPoint)
	{
		TcpListener listener = new TcpListener(endPoint);
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
	}

	// Requests on one connection in turn (keep-alive) until the client closes it.
	void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				Stream stream = new BufferedStream(client.GetStream());
				while (true)
				{
					string head = ReadHead(stream);
					if (head == null) return;
					string[] lines = head.Split("\r\n");
					string[] request = lines[0].Split(' ');
					if (request.Length < 2) return;
					int length = 0;
					bool close = false, expect = false;
					foreach (string h in lines)
					{
						int colon = h.IndexOf(':');
						if (colon < 0) continue;
						string name = h.Substring(0, colon).Trim();
						string value = h.Substring(colon + 1).Trim();
						if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) length = int.Parse(value);
						else if (name.Equals("Connection", StringComparison.OrdinalIgnoreCase) && value.Equals("close", StringComparison.OrdinalIgnoreCase)) close = true;
						else if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase)) expect = true;
					}
					if (expect)	// curl asks before sending a larger body
					{
						stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
						stream.Flush();
					}
					byte[] body = new byte[length];
					for (int read = 0; read < length; )
					{
						int n = stream.Read(body, read, length - read);
						if (n <= 0) return;
						read += n;
					}

					int status;
					string type;
					byte[] reply = Answer(request[0], request[1], body, out status, out type);
					string header = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Bad Request")
						+ "\r\nContent-Type: " + type + "\r\nContent-Length: " + reply.Length + "\r\n" + (close ? "Connection: close\r\n" : "") + "\r\n";
					byte[] headBytes = Encoding.ASCII.GetBytes(header);
					stream.Write(headBytes, 0, headBytes.Length);
					stream.Write(reply, 0, reply.Length);
					stream.Flush();
					if (close) return;
				}
			}
			catch (Exception) { }	// the client went away
		}
	}

	// The request line and headers up to the blank line; null when the connection ends first.
	static string ReadHead(Stream stream)
	{
		List<byte> bytes = new List<byte>();
		while (true)
		{
			int b = stream.ReadByte();
			if (b < 0) return null;
			bytes.Add((byte)b);
			int n = bytes.Count;
			if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
				return Encoding.ASCII.GetString(bytes.ToArray(), 0, n - 4);
		}
	}

	byte[] Answer(string method, string target, byte[] body, out int status, out string type)
	{
		string path = Uri.UnescapeDataString(target.Split('?')[0]);
		status = 200;
		type = "application/json; charset=utf-8";
		try
		{
			if (method == "POST" && path.EndsWith("/api/exposure/", StringComparison.Ordinal))
			{
				string campIdList = System.Web.HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body))["campIdList"];
				Program.Log("[www] POST " + target + " campIdList=" + campIdList);
				return Encoding.UTF8.GetBytes("{\"code\":0,\"data\":" + campIdList + "}");
			}
			if (method == "POST")
				return m_Game.Answer(path, Encoding.UTF8.GetString(body), out status);

			if (path.EndsWith("/GetServiceInfo.aspx", StringComparison.OrdinalIgnoreCase))
			{
				Program.Log("[udw] GET " + target);
				return File.ReadAllBytes(m_StatusFile);
			}

			string cdnPrefix = CdnPath();
			if (cdnPrefix != null && path.StartsWith(cdnPrefix, StringComparison.Ordinal))
			{
				byte[] data = m_Cdn.Get(path.Substring(cdnPrefix.Length));
				if (data != null)
				{
					type = "application/octet-stream";
					return data;
				}
				Program.Log("[cdn] GET " + path + ": none (404)");
				status = 404;
				return new byte[0];
			}

			foreach (string www in m_WwwFolders)
			{
				string file = Path.GetFullPath(Path.Combine(www, path.TrimStart('/')));
				if (file.StartsWith(www + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(file))
				{
					Program.Log("[www] GET " + target);
					return File.ReadAllBytes(file);
				}
			}
			Program.Log("[www] GET " + target + ": no file under www (404)");
			status = 404;
			return new byte[0];
		}
		catch (Exception e)
		{
			Program.Log("[http] " + method + " " + target + ": " + e.Message + " (400)");
			status = 400;
			return new byte[0];
		}
	}

	// The path of the CDN url that status.json names ("ext"), with a closing slash; re-read so edits take effect.
	string CdnPath()
	{
		try
		{
			string ext = (string)JObject.Parse(File.ReadAllText(m_StatusFile))["ext"];
			if (string.IsNullOrEmpty(ext)) return null;
			if (!ext.Contains("://")) ext = "http://" + ext;
			return new Uri(ext).AbsolutePath.TrimEnd('/') + "/";
		}
		catch (Exception) { return null; }
	}
}
