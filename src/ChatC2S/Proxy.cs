/*
 * Builds and sends the client-to-server chat calls. Each public method packs one call into a new
 * Message, writes a fixed numeric ID from 3001 to 3004 and then its fields, and hands the message
 * to RmiSend. The single-host overload wraps its target in a one-element array, so both overloads
 * of a call send the same payload. The order of the fields after the ID is the wire format, and
 * the receiving stub must read the same fields in the same order. GetRmiIDList returns the ID list
 * held by Common for this set of calls.
 */
#region using directives
using Nettention.Proud;
#endregion

namespace ChatC2S
{
	internal class Proxy : RmiProxy
	{
		/// <summary>
		/// These names are passed to RmiSend with each ID, and the stub keeps a matching set of
		/// names.
		/// </summary>
		const string RmiName_RequestLogon = "RequestLogon";
		const string RmiName_RequestChannelChange = "RequestChannelChange";
		const string RmiName_RequestChat = "RequestChat";
		const string RmiName_RequestNotice = "RequestNotice";
		const string RmiName_First = RmiName_RequestLogon;
				
		/// <summary>
		/// Returns the list shared through Common, so the proxy and the stub declare the same set
		/// of calls.
		/// </summary>
		public override RmiID[] GetRmiIDList()
		{
			return Common.RmiIDList;
		}
		
		public Proxy()
		{
		}

		public bool RequestLogon(HostID remote, RmiContext rmiContext, string authkey, long roomId, string sessionKey)  
		{
			Message __msg=new Message(); 
			// Copies the core's simple packet mode onto the message before anything is written, so
			// every message follows the core's current setting.
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			// 3001 must match the case the stub switches on. It is written first so the receiver
			// can pick a handler before it reads any parameter.
			RmiID RmiID_RequestLogon = (RmiID)3001; 
			__msg.Write(RmiID_RequestLogon); 
			// Fields are written as authkey, then roomId, then sessionKey. Changing this order
			// breaks decoding unless the stub's reads change with it.
			Marshaler.Write(__msg,authkey); 
			Marshaler.Write(__msg,roomId); 
			Marshaler.Write(__msg,sessionKey); 
			// Wraps the single target in an array so that both overloads go through the same
			// RmiSend path.
			HostID[] __sendTo = new HostID[1]; 
			__sendTo[0] = remote; 
			return RmiSend(__sendTo,rmiContext,__msg,RmiName_RequestLogon,(RmiID)3001); 
		}
		/// <summary>
		/// Array form: it writes the same payload and hands RmiSend the whole remotes array in one
		/// call.
		/// </summary>
		public bool RequestLogon(HostID[] remotes, RmiContext rmiContext, string authkey, long roomId, string sessionKey)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_RequestLogon = (RmiID)3001; 
			__msg.Write(RmiID_RequestLogon); 
			Marshaler.Write(__msg,authkey); 
			Marshaler.Write(__msg,roomId); 
			Marshaler.Write(__msg,sessionKey); 
			return RmiSend(remotes,rmiContext,__msg,RmiName_RequestLogon,(RmiID)3001); 
		}

		public bool RequestChannelChange(HostID remote, RmiContext rmiContext, long roomId)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_RequestChannelChange = (RmiID)3002; 
			__msg.Write(RmiID_RequestChannelChange); 
			// roomId is the only parameter, so the stub reads back one long after the ID.
			Marshaler.Write(__msg,roomId); 
			HostID[] __sendTo = new HostID[1]; 
			__sendTo[0] = remote; 
			return RmiSend(__sendTo,rmiContext,__msg,RmiName_RequestChannelChange,(RmiID)3002); 
		}
		public bool RequestChannelChange(HostID[] remotes, RmiContext rmiContext, long roomId)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_RequestChannelChange = (RmiID)3002; 
			__msg.Write(RmiID_RequestChannelChange); 
			Marshaler.Write(__msg,roomId); 
			return RmiSend(remotes,rmiContext,__msg,RmiName_RequestChannelChange,(RmiID)3002); 
		}

		public bool RequestChat(HostID remote, RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_RequestChat = (RmiID)3003; 
			__msg.Write(RmiID_RequestChat); 
			// Eight fields follow the ID in this order. The order matches the stub's reads and the
			// field layout of the server's ResponseChat.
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
			return RmiSend(__sendTo,rmiContext,__msg,RmiName_RequestChat,(RmiID)3003); 
		}
		public bool RequestChat(HostID[] remotes, RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_RequestChat = (RmiID)3003; 
			__msg.Write(RmiID_RequestChat); 
			Marshaler.Write(__msg,nick_name); 
			Marshaler.Write(__msg,chat_type); 
			Marshaler.Write(__msg,get_type); 
			Marshaler.Write(__msg,chat); 
			Marshaler.Write(__msg,index); 
			Marshaler.Write(__msg,user_seq); 
			Marshaler.Write(__msg,card_index); 
			Marshaler.Write(__msg,chat_dt); 
			return RmiSend(remotes,rmiContext,__msg,RmiName_RequestChat,(RmiID)3003); 
		}

		public bool RequestNotice(HostID remote, RmiContext rmiContext, string notice, int interval, string user_seq)  
		{
			// A new message is built for every call, so overloads and repeated calls never share a
			// buffer.
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_RequestNotice = (RmiID)3004; 
			__msg.Write(RmiID_RequestNotice); 
			// Fields are written as notice, interval, then user_seq. The server's ResponseNotice
			// carries only the first two.
			Marshaler.Write(__msg,notice); 
			Marshaler.Write(__msg,interval); 
			Marshaler.Write(__msg,user_seq); 
			HostID[] __sendTo = new HostID[1]; 
			__sendTo[0] = remote; 
			return RmiSend(__sendTo,rmiContext,__msg,RmiName_RequestNotice,(RmiID)3004); 
		}
		public bool RequestNotice(HostID[] remotes, RmiContext rmiContext, string notice, int interval, string user_seq)  
		{
			Message __msg=new Message(); 
			__msg.SimplePacketMode=core.IsSimplePacketMode(); 
			RmiID RmiID_RequestNotice = (RmiID)3004; 
			__msg.Write(RmiID_RequestNotice); 
			Marshaler.Write(__msg,notice); 
			Marshaler.Write(__msg,interval); 
			Marshaler.Write(__msg,user_seq); 
			return RmiSend(remotes,rmiContext,__msg,RmiName_RequestNotice,(RmiID)3004); 
		}

	}
}
