// Stands in for the chat servers (community and guild) that NetManager reaches through the ProudNet replacement:
// frames of an int32 little-endian length and a Nettention.Proud.Message (uint16 RmiID, then the arguments in the
// order of the game's ChatC2S proxy and ChatS2C stub). RequestLogon puts the client in its room (a channel, or
// the guild's seq) and is answered ResponseLogon(success, room); RequestChannelChange moves it and is answered
// ResponseChannelChange(success, room); RequestChat goes out as ResponseChat to every client in the same room of
// the same port, the sender too (user_seq carries the sender's user id, the first part of the session key sent at
// logon); RequestNotice goes out as ResponseNotice to every client of that port.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Nettention.Proud;

public class ChatServer
{
	// The game's RMI ids (ChatC2S/Common.cs, ChatS2C/Common.cs).
	const RmiID RequestLogon = (RmiID)3001, RequestChannelChange = (RmiID)3002, RequestChat = (RmiID)3003, RequestNotice = (RmiID)3004;
	const RmiID ResponseLogon = (RmiID)4001, ResponseChannelChange = (RmiID)4002, ResponseChat = (RmiID)4003, ResponseNotice = (RmiID)4004;

	class Client
	{
		public int m_Port;
		public NetworkStream m_Stream;
		public long m_Room = -1;
		public string m_UserSeq = string.Empty;
	}

	readonly List<Client> m_Clients = new List<Client>();

	public void Listen(IPEndPoint endPoint)
	{
		TcpListener listener = new TcpListener(endPoint);
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				TcpClient tcp = listener.AcceptTcpClient();
				tcp.NoDelay = true;
				Client client = new Client { m_Port = endPoint.Port, m_Stream = tcp.GetStream() };
				lock (m_Clients)
					m_Clients.Add(client);
				new Thread(() => Serve(tcp, client)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
	}

	void Serve(TcpClient tcp, Client client)
	{
		try
		{
			byte[] size = new byte[4];
			while (ReadAll(client.m_Stream, size))
			{
				byte[] payload = new byte[BinaryPrimitives.ReadInt32LittleEndian(size)];
				if (!ReadAll(client.m_Stream, payload)) break;
				Handle(client, new Message(payload));
			}
		}
		catch (Exception) { }	// the client went away
		lock (m_Clients)
			m_Clients.Remove(client);
		tcp.Dispose();
		Program.Log("[chat] :" + client.m_Port + " user " + client.m_UserSeq + " left");
	}

	static bool ReadAll(Stream stream, byte[] buffer)
	{
		for (int read = 0; read < buffer.Length; )
		{
			int n = stream.Read(buffer, read, buffer.Length - read);
			if (n <= 0) return false;
			read += n;
		}
		return true;
	}

	void Handle(Client client, Message msg)
	{
		RmiID id;
		msg.Read(out id);
		switch (id)
		{
			case RequestLogon:
			{
				string authkey, sessionKey;
				long roomId;
				Marshaler.Read(msg, out authkey);
				Marshaler.Read(msg, out roomId);
				Marshaler.Read(msg, out sessionKey);
				try { client.m_UserSeq = AES256Cipher.AES_decrypt(sessionKey).Split(':')[0]; }
				catch (Exception) { client.m_UserSeq = string.Empty; }
				client.m_Room = roomId;
				Program.Log("[chat] :" + client.m_Port + " logon user " + client.m_UserSeq + " room " + roomId);
				Message reply = Reply(ResponseLogon);
				reply.Write((int)ChatResultCode.RESULT_SUCCESS);	// as FKChatMarshaler writes it
				Marshaler.Write(reply, roomId);
				Send(client, reply);
				break;
			}
			case RequestChannelChange:
			{
				long roomId;
				Marshaler.Read(msg, out roomId);
				client.m_Room = roomId;
				Program.Log("[chat] :" + client.m_Port + " user " + client.m_UserSeq + " to room " + roomId);
				Message reply = Reply(ResponseChannelChange);
				reply.Write((int)ChatResultCode.RESULT_SUCCESS);
				Marshaler.Write(reply, roomId);
				Send(client, reply);
				break;
			}
			case RequestChat:
			{
				string nick, chat, userSeq, chatDt;
				byte chatType, getType;
				int index, cardIndex;
				Marshaler.Read(msg, out nick);
				Marshaler.Read(msg, out chatType);
				Marshaler.Read(msg, out getType);
				Marshaler.Read(msg, out chat);
				Marshaler.Read(msg, out index);
				Marshaler.Read(msg, out userSeq);
				Marshaler.Read(msg, out cardIndex);
				Marshaler.Read(msg, out chatDt);
				Program.Log("[chat] :" + client.m_Port + " room " + client.m_Room + " " + nick + " (user " + client.m_UserSeq + ", type " + chatType + "): " + chat);
				Message reply = Reply(ResponseChat);
				Marshaler.Write(reply, nick);
				Marshaler.Write(reply, chatType);
				Marshaler.Write(reply, getType);
				Marshaler.Write(reply, chat);
				Marshaler.Write(reply, index);
				Marshaler.Write(reply, client.m_UserSeq);
				Marshaler.Write(reply, cardIndex);
				Marshaler.Write(reply, chatDt);
				foreach (Client c in Others(client, true))
					Send(c, reply);
				break;
			}
			case RequestNotice:
			{
				string notice, userSeq;
				int interval;
				Marshaler.Read(msg, out notice);
				Marshaler.Read(msg, out interval);
				Marshaler.Read(msg, out userSeq);
				Program.Log("[chat] :" + client.m_Port + " notice from user " + client.m_UserSeq + ": " + notice);
				Message reply = Reply(ResponseNotice);
				Marshaler.Write(reply, notice);
				Marshaler.Write(reply, interval);
				foreach (Client c in Others(client, false))
					Send(c, reply);
				break;
			}
			default:
				Program.Log("[chat] :" + client.m_Port + " unknown RMI " + (ushort)id + " (ignored)");
				break;
		}
	}

	static Message Reply(RmiID id)
	{
		Message msg = new Message();
		msg.Write(id);
		return msg;
	}

	// The clients on the same port, only those of the same room when sameRoom.
	List<Client> Others(Client client, bool sameRoom)
	{
		List<Client> list = new List<Client>();
		lock (m_Clients)
			foreach (Client c in m_Clients)
				if (c.m_Port == client.m_Port && (!sameRoom || c.m_Room == client.m_Room))
					list.Add(c);
		return list;
	}

	static void Send(Client client, Message msg)
	{
		byte[] frame = new byte[4 + msg.Length];
		BinaryPrimitives.WriteInt32LittleEndian(frame, msg.Length);
		msg.ToArray().CopyTo(frame, 4);
		try
		{
			lock (client)
				client.m_Stream.Write(frame, 0, frame.Length);
		}
		catch (Exception) { }	// a client that left; its reader removes it
	}
}
