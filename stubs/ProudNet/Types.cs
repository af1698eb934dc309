// Replacement for the small value types of the ProudNet client (Nettention.Proud): host and RMI ids,
// error reports, the RMI call context, the received-message wrapper and profiling summaries.
// They only carry values between NetClient, the generated proxies/stubs and the game's handlers.
using System;
using System.Diagnostics;

namespace Nettention.Proud
{
	public enum HostID { HostID_None = 0, HostID_Server = 1 }

	// Built-in ids are listed because generated code names them; this client only sends and
	// dispatches the game's own ids (3001.., 4001..).
	public enum RmiID : ushort
	{
		None = 0, DefaultSecurityQuestion, DefaultSecurityAnswer, Unreliable_S2C_Ping, Unreliable_C2S_Ping,
		Unreliable_Ping, Unreliable_Pong, NotifyRecycledP2PHostID, NotifySuperPeerState, ReportServerToClientPerformance,
		ReportP2PSocketError, S2C_RequestTwoWayPing, C2S_ResponseTwoWayPing, NotifyTwoWayPingValues,
		EchoWhenUdpReceiveFailed, NotifyRealUdpNewLocalPort, RequestRealUdpAddress, SendEstablishUnconditionerMessage,
		NotifyC2CUnconditionalPing, NotifyC2CConnectionResult, RequestC2CConnect, AckC2CConnect,
		RequestCloseP2PConnections, NotifyS2CTryArbitratorHost, C2S_ReportLocalPeerList, NotifyP2PGroupMemberJoin,
		NotifyP2PGroupMemberLeave, AddP2PMemberResult, NotifyAddP2PMember, TriggerMessage, AllRelayAck, RelayAck,
		RelayLingerTerminationReady
	}

	public enum ErrorType { Ok = 0, TCPConnectFailure, DisconnectFromRemote, InvalidPacketFormat, RMIFailed }

	public enum EncryptMode { None = 0 }

	public enum CompressMode { None = 0 }

	public class ErrorInfo
	{
		public ErrorType errorType;
		public string comment;

		public ErrorInfo(ErrorType type, string text)
		{
			errorType = type;
			comment = text;
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(comment) ? errorType.ToString() : errorType + ": " + comment;
		}
	}

	public class NetConnectionParam
	{
		public string serverIP;
		public ushort serverPort;
		public Guid protocolVersion;
	}

	public class Guid
	{
		public System.Guid value;

		public Guid(System.Guid v)
		{
			value = v;
		}
	}

	// Reply bytes a server may attach to a join; this protocol sends none, so it stays empty.
	public class ByteArray
	{
	}

	public class RmiContext
	{
		public static readonly RmiContext ReliableSend = new RmiContext();
		public HostID sentFrom;
		public bool relayed;
		public object hostTag;
		public EncryptMode encryptMode;
		public CompressMode compressMode;
	}

	public class ReceivedMessage
	{
		public HostID RemoteHostID;
		public bool IsRelayed;
		public EncryptMode EncryptMode;
		public CompressMode CompressMode;
		public Message ReadOnlyMessage;
	}

	public class BeforeRmiSummary
	{
		public RmiID rmiID;
		public string rmiName;
		public HostID hostID;
		public object hostTag;
	}

	public class AfterRmiSummary : BeforeRmiSummary
	{
		public long elapsedTime;
	}

	public static class PreciseCurrentTime
	{
		static readonly Stopwatch sm_Clock = Stopwatch.StartNew();

		public static long GetTimeMs()
		{
			return sm_Clock.ElapsedMilliseconds;
		}
	}
}
