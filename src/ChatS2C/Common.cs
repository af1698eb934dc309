/*
 * Defines the numeric IDs for the four server-to-client chat replies, 4001 to 4004, and the ID
 * list that the ChatS2C proxy returns. The RmiID_ names are aliases that hold the same values as
 * the short names.
 */
#region using directives
using Nettention.Proud;
#endregion

namespace ChatS2C
{
	internal class Common
	{
		/// <summary>
		/// These values must match the cases the receiving side dispatches on. Renumbering one
		/// without the other sends calls to the wrong handler.
		/// </summary>
		public const RmiID ResponseLogon = (RmiID)4001;
		public const RmiID ResponseChannelChange = (RmiID)4002;
		public const RmiID ResponseChat = (RmiID)4003;
		public const RmiID ResponseNotice = (RmiID)4004;
		public const RmiID RmiID_ResponseLogon = ResponseLogon, RmiID_ResponseChannelChange = ResponseChannelChange, RmiID_ResponseChat = ResponseChat, RmiID_ResponseNotice = ResponseNotice;
		
		/// <summary>
		/// The list holds the four chat IDs followed by the library's own built-in message IDs, so
		/// one array covers this module's calls and the built-in ones together.
		/// </summary>
		public static Nettention.Proud.RmiID[] RmiIDList = {
		ResponseLogon,
		ResponseChannelChange,
		ResponseChat,
		ResponseNotice,
		Nettention.Proud.RmiID.DefaultSecurityQuestion,
		Nettention.Proud.RmiID.DefaultSecurityAnswer,
		Nettention.Proud.RmiID.Unreliable_S2C_Ping,Nettention.Proud.RmiID.Unreliable_C2S_Ping,Nettention.Proud.RmiID.Unreliable_Ping,Nettention.Proud.RmiID.Unreliable_Pong,Nettention.Proud.RmiID.NotifyRecycledP2PHostID,Nettention.Proud.RmiID.NotifySuperPeerState,Nettention.Proud.RmiID.ReportServerToClientPerformance,Nettention.Proud.RmiID.ReportP2PSocketError,Nettention.Proud.RmiID.S2C_RequestTwoWayPing,Nettention.Proud.RmiID.C2S_ResponseTwoWayPing,Nettention.Proud.RmiID.NotifyTwoWayPingValues,Nettention.Proud.RmiID.EchoWhenUdpReceiveFailed,Nettention.Proud.RmiID.NotifyRealUdpNewLocalPort,Nettention.Proud.RmiID.RequestRealUdpAddress,Nettention.Proud.RmiID.SendEstablishUnconditionerMessage,Nettention.Proud.RmiID.NotifyC2CUnconditionalPing,Nettention.Proud.RmiID.NotifyC2CConnectionResult,Nettention.Proud.RmiID.RequestC2CConnect,Nettention.Proud.RmiID.AckC2CConnect,Nettention.Proud.RmiID.RequestCloseP2PConnections,Nettention.Proud.RmiID.NotifyS2CTryArbitratorHost,Nettention.Proud.RmiID.C2S_ReportLocalPeerList,Nettention.Proud.RmiID.NotifyP2PGroupMemberJoin,Nettention.Proud.RmiID.NotifyP2PGroupMemberLeave,Nettention.Proud.RmiID.AddP2PMemberResult,Nettention.Proud.RmiID.NotifyAddP2PMember,Nettention.Proud.RmiID.TriggerMessage,Nettention.Proud.RmiID.AllRelayAck,Nettention.Proud.RmiID.RelayAck,Nettention.Proud.RmiID.RelayLingerTerminationReady
		};
	}
}
