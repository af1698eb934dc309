// Replacement for ProudNet's NetClient: one TCP connection to the server. Connect starts it (to the server's
// address and port as the host's UnityEngine.HostMap maps them),
// FrameMove (called every frame by the game) reports the join result, reads the frames that arrived
// and hands each to the attached stubs, and reports the end of the connection. A frame is an int32
// little-endian payload length followed by the payload (a Message: RmiID, then the arguments).
// All handlers run inside FrameMove, on the caller's thread.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Nettention.Proud
{
	public class NetClient
	{
		const int MaxFrame = 1 << 20;

		public Action<ErrorInfo, ByteArray> JoinServerCompleteHandler;
		public Action<ErrorInfo> LeaveServerHandler;
		public Action<ErrorInfo> ErrorHandler;
		public Action<ErrorInfo> WarningHandler;
		public Action<ErrorInfo> InformationHandler;
		public Action<HostID, Exception> ExceptionHandler;

		readonly List<RmiStub> m_stubs = new List<RmiStub>();
		TcpClient m_tcp;
		Task m_connecting;
		bool m_connected;
		byte[] m_recv = new byte[4096];
		int m_recvLength;

		public void AttachProxy(RmiProxy proxy)
		{
			proxy.core = this;
		}

		public void AttachStub(RmiStub stub)
		{
			stub.core = this;
			m_stubs.Add(stub);
		}

		// Starts connecting; the outcome comes through JoinServerCompleteHandler in a later FrameMove.
		public bool Connect(NetConnectionParam param)
		{
			if (m_tcp != null)
				return false;
			string ip = param.serverIP;
			int port = param.serverPort;
			UnityEngine.HostMap.Map(ref ip, ref port);
			m_tcp = new TcpClient { NoDelay = true };
			m_connecting = m_tcp.ConnectAsync(ip, port);
			return true;
		}

		public bool HasServerConnection()
		{
			return m_connected;
		}

		// Closes the connection at the caller's wish; no leave report follows.
		public void Disconnect()
		{
			m_connected = false;
			m_connecting = null;
			m_recvLength = 0;
			m_tcp?.Dispose();
			m_tcp = null;
		}

		public bool IsSimplePacketMode()
		{
			return false;
		}

		public void FrameMove()
		{
			if (m_connecting != null)
			{
				if (!m_connecting.IsCompleted)
					return;
				Task done = m_connecting;
				m_connecting = null;
				if (!done.IsCompletedSuccessfully)
				{
					Disconnect();
					JoinServerCompleteHandler?.Invoke(new ErrorInfo(ErrorType.TCPConnectFailure, done.Exception?.GetBaseException().Message), null);
					return;
				}
				m_connected = true;
				JoinServerCompleteHandler?.Invoke(new ErrorInfo(ErrorType.Ok, null), new ByteArray());
			}
			if (!m_connected)
				return;

			string lost = null;
			try
			{
				Socket socket = m_tcp.Client;
				while (socket.Available > 0)
				{
					if (m_recvLength == m_recv.Length)
						Array.Resize(ref m_recv, m_recv.Length * 2);
					m_recvLength += socket.Receive(m_recv, m_recvLength, m_recv.Length - m_recvLength, SocketFlags.None);
				}
				if (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0)
					lost = "closed by the server";
			}
			catch (Exception e)
			{
				lost = e.Message;
			}
			DispatchFrames();
			if (lost != null && m_connected)
			{
				Disconnect();
				LeaveServerHandler?.Invoke(new ErrorInfo(ErrorType.DisconnectFromRemote, lost));
			}
		}

		void DispatchFrames()
		{
			int pos = 0;
			while (m_connected && m_recvLength - pos >= 4)
			{
				int size = BinaryPrimitives.ReadInt32LittleEndian(m_recv.AsSpan(pos));
				if (size < 0 || size > MaxFrame)
				{
					Disconnect();
					LeaveServerHandler?.Invoke(new ErrorInfo(ErrorType.InvalidPacketFormat, "bad frame length " + size));
					return;
				}
				if (m_recvLength - pos - 4 < size)
					break;
				byte[] payload = m_recv.AsSpan(pos + 4, size).ToArray();
				pos += 4 + size;
				Dispatch(new ReceivedMessage { RemoteHostID = HostID.HostID_Server, ReadOnlyMessage = new Message(payload) });
			}
			if (!m_connected)
				return;
			Buffer.BlockCopy(m_recv, pos, m_recv, 0, m_recvLength - pos);
			m_recvLength -= pos;
		}

		void Dispatch(ReceivedMessage received)
		{
			try
			{
				foreach (RmiStub stub in m_stubs.ToArray())
				{
					if (stub.ProcessReceivedMessage(received, null))
						return;
				}
				Report(WarningHandler, ErrorType.RMIFailed, "no stub takes the received message");
			}
			catch (Exception e)
			{
				ExceptionHandler?.Invoke(HostID.HostID_Server, e);
			}
		}

		// Writes the message to the server as one frame; other hosts (peers) are not reachable here.
		internal bool Send(HostID[] remotes, Message msg)
		{
			if (!m_connected || Array.IndexOf(remotes, HostID.HostID_Server) < 0)
				return false;
			byte[] frame = new byte[4 + msg.Length];
			BinaryPrimitives.WriteInt32LittleEndian(frame, msg.Length);
			msg.ToArray().CopyTo(frame, 4);
			try
			{
				m_tcp.GetStream().Write(frame, 0, frame.Length);
				return true;
			}
			catch (Exception e)
			{
				Report(ErrorHandler, ErrorType.DisconnectFromRemote, e.Message);
				return false;
			}
		}

		public void PostCheckReadMessage(Message msg, string rmiName)
		{
			if (msg.ReadOffset != msg.Length)
				Report(WarningHandler, ErrorType.InvalidPacketFormat, rmiName + ": read " + msg.ReadOffset + " of " + msg.Length + " bytes");
		}

		public void ShowNotImplementedRmiWarning(string rmiName)
		{
			Report(WarningHandler, ErrorType.RMIFailed, rmiName + " has no handler");
		}

		internal void Report(Action<ErrorInfo> handler, ErrorType type, string text)
		{
			handler?.Invoke(new ErrorInfo(type, text));
		}
	}
}
