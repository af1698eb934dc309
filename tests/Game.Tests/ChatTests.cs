/*
 * Chat logon, incoming messages, a refused channel change and the history caps, tested against a
 * loopback fake. The fake accepts the game's one connection on the first ReadFrame and keeps that
 * stream, so each Send needs an earlier ReadFrame. Each blocking read runs on a worker task while
 * the frame loop keeps turning, which lets the game's sends and receives make progress. The second
 * test needs no server: it fills NChatManager directly and checks where each chat kind is stored
 * and how notices are split.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// Chat over the ProudNet replacement. A TcpListener on 127.0.0.1 plays the chat server: it reads
// the game's frames (int32 LE length, uint16 RmiID, arguments) and answers ChatS2C messages.
public class ChatTests
{
	// The session's chat server settings (port has a protected setter, as set by the login reply).
	class ChatSession : NSession
	{
		/// <summary>
		/// CommunityServerPort has a protected setter, so only a subclass can set it; SessoinKey is
		/// set here the same way the login reply would set it.
		/// </summary>
		public void SetChatServer(ushort port, string sessionKey) { CommunityServerPort = port; SessoinKey = sessionKey; }
	}

	sealed class ChatServerFake : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which Port reads back once the listener has
		/// started.
		/// </summary>
		readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
		NetworkStream m_Stream;
		public ChatServerFake() { m_Listener.Start(); }
		public ushort Port { get { return (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

		// Reads one frame from the client; null until it has come (keeps the frame loop running meanwhile).
		public BinaryReader ReadFrame()
		{
			// Accepting and reading both block, so they run on a task; RunUntil keeps frames
			// running until the game has written a frame.
			Task<BinaryReader> t = Task.Run(() =>
			{
				if (m_Stream == null)
					m_Stream = m_Listener.AcceptTcpClient().GetStream();
				BinaryReader r = new BinaryReader(m_Stream);
				// The int32 length prefix is read first, then exactly that many bytes, so the
				// returned reader begins at the frame's uint16 RmiID.
				return new BinaryReader(new MemoryStream(r.ReadBytes(r.ReadInt32())));
			});
			Frames.RunUntil(() => t.IsCompleted);
			return t.Result;
		}

		/// <summary>
		/// The body is the RmiID followed by the written arguments; its length goes out first as a
		/// 4-byte prefix.
		/// </summary>
		public void Send(ushort rmiId, Action<BinaryWriter> args)
		{
			MemoryStream payload = new MemoryStream();
			BinaryWriter w = new BinaryWriter(payload);
			w.Write(rmiId);
			args(w);
			byte[] body = payload.ToArray();
			m_Stream.Write(BitConverter.GetBytes(body.Length), 0, 4);
			m_Stream.Write(body, 0, body.Length);
		}

		/// <summary>
		/// m_Stream is still null if no client ever connected, hence the null check.
		/// </summary>
		public void Dispose() { m_Stream?.Dispose(); m_Listener.Stop(); }
	}

	/// <summary>
	/// Strings travel as an int32 byte count followed by that many UTF-8 bytes, on both sides.
	/// </summary>
	static string ReadString(BinaryReader r) { return Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt32())); }
	static void WriteString(BinaryWriter w, string s) { byte[] b = Encoding.UTF8.GetBytes(s); w.Write(b.Length); w.Write(b); }

	static void SendChat(ChatServerFake server, string nick, string text)
	{
		// The "77" written here is what the test later reads back as the chat's seq.
		server.Send(4003, w => { WriteString(w, nick); w.Write((byte)NChatType.Normal); w.Write((byte)0); WriteString(w, text); w.Write(3); WriteString(w, "77"); w.Write(5); WriteString(w, "2026-01-01"); });
	}

	[Fact]
	public void LogonOnTheChannelsServerThenServerChatReachesTheHistory()
	{
		Frames.Reset();
		using (ChatServerFake server = new ChatServerFake())
		{
			ChatSession session = Frames.Spawn<ChatSession>();
			session.HeatBeat(); // no game-server heartbeat during the test
			NChatManager chat = Frames.Spawn<NChatManager>();
			NetManager net = Frames.Spawn<NetManager>();
			UnityEngine.EngineLoop.RunFrame(); // Start builds the chat clients
			session.SetChatServer(server.Port, "4711:abc");
			session.m_CommunityServerList.AddRange(new[] { "192.0.2.1", "127.0.0.1" });
			session.SelectChannel = 112; // channel 112 lives on the second server (channels 101..200)

			net.Connect_ChatCommunity();
			BinaryReader logon = server.ReadFrame();

			// Index 1 means the second server in the list was chosen for channel 112.
			Assert.Equal(1, session.m_ConnectServerIndex);
			// A logon frame holds RmiID 3001, a password label, the channel as int64 and the
			// AES-encrypted session key, in that order.
			Assert.Equal(3001, logon.ReadUInt16());
			Assert.Equal("CHAT_LOGON_PASSWORD", ReadString(logon));
			Assert.Equal(112L, logon.ReadInt64());
			Assert.Equal("4711:abc", AES256Cipher.AES_decrypt(ReadString(logon)));

			// A successful logon reply is followed by a chat, so the wait on ChatDatas proves both
			// were handled; the logon itself leaves a Tip entry.
			server.Send(4001, w => { w.Write((int)ChatResultCode.RESULT_SUCCESS); w.Write(112L); });
			SendChat(server, "Alpha", "hello");
			Frames.RunUntil(() => chat.ChatDatas.Length == 1);
			Assert.Equal(112L, NChatManager.Channel);
			Assert.Equal(NChatType.Tip, (NChatType)chat.Tips.Last().chat_type);
			Assert.Equal(new[] { "Alpha", "hello", "77" }, new[] { chat.ChatDatas[0].nick_name, chat.ChatDatas[0].chat, chat.ChatDatas[0].seq });

			// A refused channel change (room full) keeps the channel.
			net.ChannelChange(113);
			BinaryReader change = server.ReadFrame();
			Assert.Equal(3002, change.ReadUInt16());
			Assert.Equal(113L, change.ReadInt64());
			server.Send(4002, w => { w.Write((int)ChatResultCode.ERROR_ROOM_USER_MAX); w.Write(113L); });
			// This chat arrives after the refusal, so the wait on its arrival shows the refusal
			// was already handled when the channel is checked.
			SendChat(server, "Beta", "second");
			Frames.RunUntil(() => chat.ChatDatas.Length == 2);
			Assert.Equal(112L, NChatManager.Channel);
			Assert.Equal(112u, session.SelectChannel);
		}
	}

	[Fact]
	public void HistoriesAreCappedPerKindAndNoticesSplitOnCommas()
	{
		Frames.Reset();
		NChatManager chat = Frames.Spawn<NChatManager>();
		// Sixteen normal chats go into a history capped at 15, so m0 is dropped and m1 becomes the
		// first entry.
		for (int i = 0; i < 16; i++)
			chat.Add(new tsChatData { chat = "m" + i });
		// GainCard and Guild chats go to their own lists and do not count toward the normal
		// history's cap.
		chat.Add(new tsChatData { chat_type = (byte)NChatType.GainCard, chat = "card" });
		chat.Add(new tsChatData { chat_type = (byte)NChatType.Guild, chat = "guild" });

		Assert.Equal(15, chat.ChatDatas.Length);
		Assert.Equal("m1", chat.ChatDatas[0].chat);
		Assert.Equal("card", chat.Takes.Single().chat);
		Assert.Equal("guild", chat.GuildChatDatas.Single().chat);

		// The empty piece between the two commas is dropped, so two Notice tips appear; they show
		// up over frames, hence the wait.
		NChatManager.Add_Notice("first,,second", 0);
		Frames.RunUntil(() => chat.Tips.Length == 2);
		Assert.Equal(new[] { "first", "second" }, chat.Tips.Select(t => t.chat));
		Assert.All(chat.Tips, t => Assert.Equal(NChatType.Notice, (NChatType)t.chat_type));
	}
}
