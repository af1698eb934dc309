// Stands in for the game server: a POST to .../<Packet> carries the request JSON encrypted with the game's own
// AES256Cipher (Base64 text as the body); it is logged as one line "[game] <Packet> <request JSON>" and answered
// {"Data": AES_encrypt(reply JSON)}, the reply read from <Packet>.json in the replies folders (the one given on the
// command line first), re-read on every request. ret_code is 0 unless the file sets one; a file holding a JSON
// array answers successive requests in turn, the last repeating; a packet with no file gets {"ret_code":0}.
// The string "$now" in a reply stands for this server's clock (e.g. a reply's server_time).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServer
{
	readonly List<string> m_Folders;
	// Per reply file: the text last read and how many requests it has answered (an edited file starts again).
	readonly Dictionary<string, KeyValuePair<string, int>> m_Turns = new Dictionary<string, KeyValuePair<string, int>>();

	public GameServer(List<string> replyFolders)
	{
		m_Folders = replyFolders;
	}

	public byte[] Answer(string path, string body, out int status)
	{
		string packet = path.TrimEnd('/');
		packet = packet.Substring(packet.LastIndexOf('/') + 1);
		string json;
		try
		{
			json = AES256Cipher.AES_decrypt(body.Trim());
			JToken.Parse(json);
		}
		catch (Exception e)
		{
			Program.Log("[game] " + packet + ": body is not an encrypted JSON request (" + e.Message + ") (400)");
			status = 400;
			return new byte[0];
		}
		Program.Log("[game] " + packet + " " + json);

		JObject reply = null;
		foreach (string folder in m_Folders)
		{
			string file = Path.Combine(folder, packet + ".json");
			if (!File.Exists(file)) continue;
			reply = Read(file);
			break;
		}
		if (reply == null)
		{
			reply = new JObject();
			Program.Log("[game] " + packet + ": no reply file, answered {\"ret_code\":0}");
		}
		if (reply["ret_code"] == null)
			reply["ret_code"] = 0;

		status = 200;
		return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Data = AES256Cipher.AES_encrypt(reply.ToString(Formatting.None).Replace("\"$now\"", "\"" + DateTime.Now.ToString("s") + "\"")) }));
	}

	JObject Read(string file)
	{
		string text = File.ReadAllText(file);
		JToken token = JToken.Parse(text);
		JArray list = token as JArray;
		if (list == null)
			return (JObject)token;
		lock (m_Turns)
		{
			KeyValuePair<string, int> turn;
			int n = m_Turns.TryGetValue(file, out turn) && turn.Key == text ? turn.Value : 0;
			m_Turns[file] = new KeyValuePair<string, int>(text, n + 1);
			return list.Count == 0 ? new JObject() : (JObject)list[Math.Min(n, list.Count - 1)];
		}
	}
}
