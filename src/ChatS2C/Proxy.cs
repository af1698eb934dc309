/*
 * Sends the server-to-client chat replies. Each method writes an ID from 4001 to 4004 and its
 * fields into a new Message, then passes the message to RmiSend. Result codes go through
 * FKChatMarshaler, which writes the enum as an int. All other fields use the base Marshaler. Every
 * reply has a single-host overload and an array overload, and both produce identical payloads. The
 * order of the fields after the ID is the wire format a client must read back.
 */
#region using directives
using Nettention.Proud;
#endregion

namespace ChatS2C
{
	internal class Proxy : RmiProxy
	{
		const string RmiName_ResponseLogon = "ResponseLogon";
		const string RmiName_ResponseChannelChange = "ResponseChannelChange";
		const string RmiName_ResponseChat = "ResponseChat";
		const string RmiName_ResponseNotice = "ResponseNotice";
		const string RmiName_First = RmiName_ResponseLogon;
				
		/// <summary>
		/// Returns Common.RmiIDList, whose first four entries are the IDs this class sends.
		/// </summary>
		public override RmiID[] GetRmiIDList()
		{
			return Common.RmiIDList;
		}
		
		public Proxy()
		{
		}

		/// <summary>
		/// The payload is the result code followed by the roomId.
		/// </summary>
		public bool ResponseLogon(HostID remote, RmiContext rmiContext, ChatResultCode result, long roomId)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			// A local copy of 4001. Common.ResponseLogon holds the same value, and the two must
			// stay equal.
			RmiID RmiID_ResponseLogon = (RmiID)4001; 
			__msg.Write(RmiID_ResponseLogon); 
			// ChatResultCode is written as a plain int, so the reader must decode it with
			// FKChatMarshaler.Read to get the enum back.
			FKChatService.FKChatMarshaler.Write(__msg,result); 
			Marshaler.Write(__msg,roomId); 
			// A one-element array lets the single-host form share the array overload's RmiSend
			// path.
			HostID[] __sendTo = new HostID[1]; 
			__sendTo[0] = remote; 
			return RmiSend(__sendTo,rmiContext,__msg,RmiName_ResponseLogon,(RmiID)4001); 
		}
		public bool ResponseLogon(HostID[] remotes, RmiContext rmiContext, ChatResultCode result, long roomId)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_ResponseLogon = (RmiID)4001; 
			__msg.Write(RmiID_ResponseLogon); 
			FKChatService.FKChatMarshaler.Write(__msg,result); 
			Marshaler.Write(__msg,roomId); 
			return RmiSend(remotes,rmiContext,__msg,RmiName_ResponseLogon,(RmiID)4001); 
		}

		/// <summary>
		/// The layout is the same as ResponseLogon (result, then roomId) under ID 4002, so a
		/// receiver can tell the two apart only by the ID.
		/// </summary>
		public bool ResponseChannelChange(HostID remote, RmiContext rmiContext, ChatResultCode result, long roomId)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_ResponseChannelChange = (RmiID)4002; 
			__msg.Write(RmiID_ResponseChannelChange); 
			FKChatService.FKChatMarshaler.Write(__msg,result); 
			Marshaler.Write(__msg,roomId); 
			HostID[] __sendTo = new HostID[1]; 
			__sendTo[0] = remote; 
			return RmiSend(__sendTo,rmiContext,__msg,RmiName_ResponseChannelChange,(RmiID)4002); 
		}
		public bool ResponseChannelChange(HostID[] remotes, RmiContext rmiContext, ChatResultCode result, long roomId)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_ResponseChannelChange = (RmiID)4002; 
			__msg.Write(RmiID_ResponseChannelChange); 
			FKChatService.FKChatMarshaler.Write(__msg,result); 
			Marshaler.Write(__msg,roomId); 
			return RmiSend(remotes,rmiContext,__msg,RmiName_ResponseChannelChange,(RmiID)4002); 
		}

		/// <summary>
		/// The same eight fields in the same order as the client's RequestChat, so the fields of a
		/// received chat line up one to one.
		/// </summary>
		public bool ResponseChat(HostID remote, RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_ResponseChat = (RmiID)4003; 
			__msg.Write(RmiID_ResponseChat); 
			Marshaler.Write(__msg,nick_name); 
			Marshaler.Write(__msg,chat_type); 
			Marshaler.Write(__msg,get_type); 
			Marshaler.Write(__msg,chat); 
			Marshaler.Write(__msg,index); 
			Marshaler.Write(__msg,user_seq); 
			Marshaler.Write(__msg,card_index); 
			Marshaler.Write(__msg,chat_dt); 
			HostID[] __sendTo = new HostID[1]; 
			__sendTo[0] = remote; 
			return RmiSend(__sendTo,rmiContext,__msg,RmiName_ResponseChat,(RmiID)4003); 
		}
		/// <summary>
		/// Array form of the chat reply. The payload is identical, and RmiSend gets the whole
		/// remotes array.
		/// </summary>
		public bool ResponseChat(HostID[] remotes, RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_ResponseChat = (RmiID)4003; 
			__msg.Write(RmiID_ResponseChat); 
			Marshaler.Write(__msg,nick_name); 
			Marshaler.Write(__msg,chat_type); 
			Marshaler.Write(__msg,get_type); 
			Marshaler.Write(__msg,chat); 
			Marshaler.Write(__msg,index); 
			Marshaler.Write(__msg,user_seq); 
			Marshaler.Write(__msg,card_index); 
			Marshaler.Write(__msg,chat_dt); 
			return RmiSend(remotes,rmiContext,__msg,RmiName_ResponseChat,(RmiID)4003); 
		}

		/// <summary>
		/// Carries only notice and interval. The user_seq sent with RequestNotice is not part of
		/// this reply.
		/// </summary>
		public bool ResponseNotice(HostID remote, RmiContext rmiContext, string notice, int interval)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_ResponseNotice = (RmiID)4004; 
			__msg.Write(RmiID_ResponseNotice); 
			Marshaler.Write(__msg,notice); 
			Marshaler.Write(__msg,interval); 
			HostID[] __sendTo = new HostID[1]; 
			__sendTo[0] = remote; 
			return RmiSend(__sendTo,rmiContext,__msg,RmiName_ResponseNotice,(RmiID)4004); 
		}
		public bool ResponseNotice(HostID[] remotes, RmiContext rmiContext, string notice, int interval)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_ResponseNotice = (RmiID)4004; 
			__msg.Write(RmiID_ResponseNotice); 
			Marshaler.Write(__msg,notice); 
			Marshaler.Write(__msg,interval); 
			return RmiSend(remotes,rmiContext,__msg,RmiName_ResponseNotice,(RmiID)4004); 
		}

	}
}
