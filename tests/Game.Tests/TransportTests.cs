/*
 * Tests the game's web transport against a local server. Each test resets the frame loop and the
 * static send queue, points a spawned NSession at the server's URL, sends packets, then runs
 * frames until a callback or dialog shows. The tests check that a heartbeat reply sets the server
 * clock, that failed result codes open error dialogs without stopping the queue, that queued
 * packets go out in order with a queued repeat dropped, and that a server answering 503 is retried
 * and then reported as a lost connection.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// Transport. NetProxy sends through the NSession queue, WebResultCodeHandler routes failed codes,
// failed sends are retried and then reported as a lost connection.
public class TransportTests
{
	[Fact]
	public void HeartBeatReplySetsTheServerClock()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			DateTime serverTime = new DateTime(2030, 5, 6, 7, 8, 9);
			server.On("HeartBeat", req => new { server_time = serverTime });

			session.StartCoroutine(session.Process_HeartBeat());
			// The reply's server_time is stored in m_ServerTime, so waiting for equality shows the
			// reply was handled.
			Frames.RunUntil(() => session.m_ServerTime == serverTime);

			// The 0 to 5 second range allows for the frames run since the reply arrived.
			Assert.InRange((session.GetServerTimeNow() - serverTime).TotalSeconds, 0, 5);
		}
	}

	[Fact]
	public void FailedCodesShowTheServerErrorAndTheQueueGoesOn()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			DialogShell.Open();
			bool failed = false, done = false;

			// A code with no handling of its own shows its name and number.
			server.On("HeartBeat", req => new { ret_code = WebResultCode.ERROR_NICK_IS_SLANG });
			WebPacket.HeartBeat first = new WebPacket.HeartBeat();
			first.Send(() => done = true, () => failed = true);
			Frames.RunUntil(() => failed);
			// A failed code runs only the failure handler, never the success one.
			Assert.False(done);
			Assert.Equal("ERROR_NICK_IS_SLANG\r\n(200205)", DialogShell.Text(NOkMessageBox.sm_OkMessageBox));

			// An expired session key marks the session for a new login.
			server.On("HeartBeat", req => new { ret_code = WebResultCode.ERROR_SESSION_KEY_EXPIRE });
			failed = false;
			new WebPacket.HeartBeat().Send(() => done = true, () => failed = true);
			Frames.RunUntil(() => failed);
			Assert.True(session.IsSessionKeyExpire());
			Assert.Equal("ERROR_SESSION_KEY_EXPIRE", DialogShell.Text(NOkMessageBox.sm_OkMessageBox));

			// An empty reply gets ret_code 0 from the fake server, so this third send succeeding
			// shows the two failures did not stall the queue.
			server.On("HeartBeat", req => new { });
			new WebPacket.HeartBeat().Send(() => done = true);
			Frames.RunUntil(() => done);
		}
	}

	[Fact]
	public void QueueRunsInOrderAndDropsARepeatOfAQueuedPacket()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			bool first = false, repeat = false, last = false;

			new WebPacket.HeartBeat().Send(() => first = true);
			// A HeartBeat is already queued, so this one is dropped: its handler never runs, and
			// the server sees one HeartBeat.
			new WebPacket.HeartBeat().Send(() => repeat = true);
			new WebPacket.UserSkillLearn().Send(() => last = true);
			Frames.RunUntil(() => last);

			Assert.True(first);
			Assert.False(repeat);
			Assert.Equal(new[] { "HeartBeat", "UserSkillLearn" }, server.Requests.Select(r => r.Key));
		}
	}

	[Fact]
	public void FailedSendIsRetriedThenReportedAsALostConnection()
	{
		Frames.Reset();
		int hits = 0;
		using (HttpListener down = new HttpListener())
		{
			// Binding to port 0 picks a free port; the probe stops so the listener can take that
			// port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/api/";
			probe.Stop();
			down.Prefixes.Add(url);
			down.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						HttpListenerContext ctx = down.GetContext();
						Interlocked.Increment(ref hits);
						// Every request gets a 503 with no body, so every send fails.
						ctx.Response.StatusCode = 503;
						ctx.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();

			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(url);
			DialogShell.Open();
			bool answered = false;
			// Both handlers set the same flag, so the assertion below shows that neither of them
			// ran.
			new WebPacket.HeartBeat().Send(() => answered = true, () => answered = true);
			// This uses a 40-second limit, longer than the default 30, to leave time for all the
			// retries before the box opens.
			Frames.RunUntil(() => NOkMessageBoxV4.sm_OkMessageBox != null, 40);

			// The first send and TRYSEND_MAX retries, then no handler runs.
			Assert.Equal(1 + NConstantsCS.CommunicationContract.TRYSEND_MAX, hits);
			Assert.False(answered);
			Assert.Equal("Message_System_Check_Network_Connect", DialogShell.Text(NOkMessageBoxV4.sm_OkMessageBox));
		}
	}
}
