/*
 * Decodes incoming client-to-server chat calls and hands them to delegates the user can set.
 * ProcessReceivedMessage reads the RmiID and switches on 3001 to 3004. For a matching ID it
 * rebuilds an RmiContext from the received message, reads the parameters in the order the ChatC2S
 * proxy writes them, and calls the matching delegate field. Optional argument tracing and
 * before/after profiling hooks wrap each call. An ID that can't be read or isn't known puts the
 * read offset back and returns false. A known ID returns true even when its handler returns false.
 */
#region using directives
using Nettention.Proud;
using System;
#endregion

namespace ChatC2S
{

	internal class Stub : RmiStub
	{	
		const string RmiName_RequestLogon = "RequestLogon";
		const string RmiName_RequestChannelChange = "RequestChannelChange";
		const string RmiName_RequestChat = "RequestChat";
		const string RmiName_RequestNotice = "RequestNotice";
		const string RmiName_First = RmiName_RequestLogon;
				
		/// <summary>
		/// This is the same list the proxy returns, so both sides declare the same set of calls.
		/// </summary>
		public override RmiID[] GetRmiIDList
		{ 
			get { return Common.RmiIDList; }
		}

		/// <summary>
		/// Returns true once a known ID is dispatched, whatever the handler returns. It returns
		/// false only when the ID can't be read or is outside 3001 to 3004.
		/// </summary>
		public override bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag)
		{
			HostID remoteHostID=pa.RemoteHostID; 
			// A missing sender only raises a warning. Decoding and dispatch still go on.
			if (remoteHostID==HostID.HostID_None)
			{  	ShowUnknownHostIDWarning(remoteHostID); }

			Message __msg=pa.ReadOnlyMessage;
			// Saved so that both false paths below can restore the offset and leave the message
			// unconsumed.
			int __msgReadOffsetRestoration = __msg.ReadOffset;
			RmiID __id;
			if (false==__msg.Read(out __id))
			{
				__msg.ReadOffset = __msgReadOffsetRestoration;
				return false;
			}
			switch (__id) 
			{
				case (RmiID)3001:
				{
					// Gives the handler the sender, the relay flag, the host tag, and the
					// message's encryption and compression modes.
					RmiContext __ctx=new RmiContext();
					__ctx.sentFrom=pa.RemoteHostID;
					__ctx.relayed=pa.IsRelayed;
					__ctx.hostTag = hostTag;
					__ctx.encryptMode = pa.EncryptMode;
					__ctx.compressMode = pa.CompressMode;
					
				// The reads must mirror the proxy's writes: authkey, roomId, sessionKey. Reading
				// out of order would shift every later field.
				string __ctx_authkey;
					Marshaler.Read(__msg,out __ctx_authkey);
					long __ctx_roomId;
					Marshaler.Read(__msg,out __ctx_roomId);
					string __ctx_sessionKey;
					Marshaler.Read(__msg,out __ctx_sessionKey);
					// Hands the message to the core for a post-read check under this call's name,
					// after all parameters are read and before tracing or the handler run.
					base.core.PostCheckReadMessage(__msg,"RequestLogon");
					if (enableNotifyCallFromStub)
					{
					 // Builds a trace of the arguments, each followed by a comma. For example,
					 // authkey "k", roomId 7 and sessionKey "s" give "k,7,s,".
					 string __notifyCallFromStubParameters = String.Empty; 
					__notifyCallFromStubParameters+=__ctx_authkey.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_roomId.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_sessionKey.ToString()+","; 
						NotifyCallFromStub((RmiID)3001, "RequestLogon", __notifyCallFromStubParameters);
					}
					// This lets the user know the delegate function is called. 
					if (enableStubProfiling)
					{
						// This profiling hook fires before the handler with the ID, name, sender
						// and host tag. It has no elapsed time yet.
						BeforeRmiSummary summary = new BeforeRmiSummary(); 
						summary.rmiID = (RmiID)3001; 
						summary.rmiName = "RequestLogon";
						summary.hostID = remoteHostID; 
						summary.hostTag = hostTag; 
						BeforeRmiInvocation.Invoke(summary); 
					}
					// The start time is taken after the before-hook, so elapsedTime covers the
					// handler and the not-implemented check but not the before-hook.
					long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();

					// call user RMI handler
						bool __ret = RequestLogon(remoteHostID,__ctx,__ctx_authkey,__ctx_roomId,__ctx_sessionKey); 
					// The default delegate returns false, so an unset RequestLogon ends here with
					// a warning instead of an exception. The method still returns true.
					if (__ret==false)
						base.core.ShowNotImplementedRmiWarning(RmiName_RequestLogon);
					// This lets the user know the delegate function is finished.
					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary(); 
						summary.rmiID = (RmiID)3001; 
						summary.rmiName = "RequestLogon";
						summary.hostID = remoteHostID; 
						summary.hostTag = hostTag; 
						// Elapsed time in milliseconds. For example, a start of 1000 and an end of
						// 1012 give 12.
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
						AfterRmiInvocation.Invoke(summary); 
					}
				}
				break;
				// A channel change carries only a roomId after the ID.
				case (RmiID)3002:
				{
					// Each case builds its own context from the same received-message properties,
					// so handlers never share one.
					RmiContext __ctx=new RmiContext();
					__ctx.sentFrom=pa.RemoteHostID;
					__ctx.relayed=pa.IsRelayed;
					__ctx.hostTag = hostTag;
					__ctx.encryptMode = pa.EncryptMode;
					__ctx.compressMode = pa.CompressMode;
					
					long __ctx_roomId;
					Marshaler.Read(__msg,out __ctx_roomId);
					// Runs the post-read check after the single long is read, before any hook
					// fires.
					base.core.PostCheckReadMessage(__msg,RmiName_RequestChannelChange);
					if (enableNotifyCallFromStub)
					{
					 string __notifyCallFromStubParameters = String.Empty; 
					// For a roomId of 42 the trace string is "42,".
					__notifyCallFromStubParameters+=__ctx_roomId.ToString()+","; 
						NotifyCallFromStub((RmiID)3002, RmiName_RequestChannelChange, __notifyCallFromStubParameters);
					}
					// This lets the user know the delegate function is called. 
					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary(); 
						summary.rmiID = (RmiID)3002; 
						summary.rmiName = RmiName_RequestChannelChange;
						summary.hostID = remoteHostID; 
						summary.hostTag = hostTag; 
						BeforeRmiInvocation.Invoke(summary); 
					}
					long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();

					// call user RMI handler
						bool __ret = RequestChannelChange(remoteHostID,__ctx,__ctx_roomId); 
					if (__ret==false)
						base.core.ShowNotImplementedRmiWarning(RmiName_RequestChannelChange);
					// This lets the user know the delegate function is finished.
					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary(); 
						summary.rmiID = (RmiID)3002; 
						summary.rmiName = RmiName_RequestChannelChange;
						summary.hostID = remoteHostID; 
						summary.hostTag = hostTag; 
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
						AfterRmiInvocation.Invoke(summary); 
					}
				}
				break;
				// A chat carries eight fields, read in the same order as ChatC2S.Proxy.RequestChat
				// writes them.
				case (RmiID)3003:
				{
					RmiContext __ctx=new RmiContext();
					__ctx.sentFrom=pa.RemoteHostID;
					__ctx.relayed=pa.IsRelayed;
					__ctx.hostTag = hostTag;
					__ctx.encryptMode = pa.EncryptMode;
					__ctx.compressMode = pa.CompressMode;
					
				string __ctx_nick_name;
					Marshaler.Read(__msg,out __ctx_nick_name);
					byte __ctx_chat_type;
					Marshaler.Read(__msg,out __ctx_chat_type);
					byte __ctx_get_type;
					Marshaler.Read(__msg,out __ctx_get_type);
					string __ctx_chat;
					Marshaler.Read(__msg,out __ctx_chat);
					int __ctx_index;
					Marshaler.Read(__msg,out __ctx_index);
					string __ctx_user_seq;
					Marshaler.Read(__msg,out __ctx_user_seq);
					int __ctx_card_index;
					Marshaler.Read(__msg,out __ctx_card_index);
					string __ctx_chat_dt;
					Marshaler.Read(__msg,out __ctx_chat_dt);
					// All eight fields are read before the check, so the check sees the offset at
					// the end of the chat payload.
					base.core.PostCheckReadMessage(__msg,RmiName_RequestChat);
					if (enableNotifyCallFromStub)
					{
					 string __notifyCallFromStubParameters = String.Empty; 
					__notifyCallFromStubParameters+=__ctx_nick_name.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_chat_type.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_get_type.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_chat.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_index.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_user_seq.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_card_index.ToString()+","; 
					// The trace keeps the trailing comma after the last field, so eight fields
					// give eight commas.
					__notifyCallFromStubParameters+=__ctx_chat_dt.ToString()+","; 
						NotifyCallFromStub((RmiID)3003, RmiName_RequestChat, __notifyCallFromStubParameters);
					}
					// This lets the user know the delegate function is called. 
					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary(); 
						summary.rmiID = (RmiID)3003; 
						summary.rmiName = RmiName_RequestChat;
						summary.hostID = remoteHostID; 
						summary.hostTag = hostTag; 
						BeforeRmiInvocation.Invoke(summary); 
					}
					// As in the other cases, timing starts after the before-hook and just before
					// the handler.
					long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();

					// call user RMI handler
						bool __ret = RequestChat(remoteHostID,__ctx,__ctx_nick_name,__ctx_chat_type,__ctx_get_type,__ctx_chat,__ctx_index,__ctx_user_seq,__ctx_card_index,__ctx_chat_dt); 
					if (__ret==false)
						base.core.ShowNotImplementedRmiWarning(RmiName_RequestChat);
					// This lets the user know the delegate function is finished.
					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary(); 
						summary.rmiID = (RmiID)3003; 
						summary.rmiName = RmiName_RequestChat;
						summary.hostID = remoteHostID; 
						summary.hostTag = hostTag; 
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
						AfterRmiInvocation.Invoke(summary); 
					}
				}
				break;
				// A notice carries notice, interval and user_seq after the ID.
				case (RmiID)3004:
				{
					RmiContext __ctx=new RmiContext();
					__ctx.sentFrom=pa.RemoteHostID;
					__ctx.relayed=pa.IsRelayed;
					__ctx.hostTag = hostTag;
					__ctx.encryptMode = pa.EncryptMode;
					__ctx.compressMode = pa.CompressMode;
					
				// These reads mirror the proxy's writes for RequestNotice. The interval is read as
				// an int.
				string __ctx_notice;
					Marshaler.Read(__msg,out __ctx_notice);
					int __ctx_interval;
					Marshaler.Read(__msg,out __ctx_interval);
					string __ctx_user_seq;
					Marshaler.Read(__msg,out __ctx_user_seq);
					base.core.PostCheckReadMessage(__msg,RmiName_RequestNotice);
					if (enableNotifyCallFromStub)
					{
					 string __notifyCallFromStubParameters = String.Empty; 
					__notifyCallFromStubParameters+=__ctx_notice.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_interval.ToString()+","; 
					__notifyCallFromStubParameters+=__ctx_user_seq.ToString()+","; 
						NotifyCallFromStub((RmiID)3004, RmiName_RequestNotice, __notifyCallFromStubParameters);
					}
					// This lets the user know the delegate function is called. 
					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary(); 
						summary.rmiID = (RmiID)3004; 
						summary.rmiName = RmiName_RequestNotice;
						summary.hostID = remoteHostID; 
						summary.hostTag = hostTag; 
						BeforeRmiInvocation.Invoke(summary); 
					}
					long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();

					// call user RMI handler
						bool __ret = RequestNotice(remoteHostID,__ctx,__ctx_notice,__ctx_interval,__ctx_user_seq); 
					// An unset RequestNotice returns false by default and only triggers the
					// warning.
					if (__ret==false)
						base.core.ShowNotImplementedRmiWarning(RmiName_RequestNotice);
					// This lets the user know the delegate function is finished.
					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary(); 
						summary.rmiID = (RmiID)3004; 
						summary.rmiName = RmiName_RequestNotice;
						summary.hostID = remoteHostID; 
						summary.hostTag = hostTag; 
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
						AfterRmiInvocation.Invoke(summary); 
					}
				}
				break;
				// For an unknown ID the offset is restored and false is returned, so this stub
				// doesn't treat the message as handled.
				default:
					__msg.ReadOffset = __msgReadOffsetRestoration;
					return false;
			}
			// Reached only after one of the four cases has run its handler.
			return true;
		}

		/// delegate type for remote function called from stub.
		public delegate bool RequestLogonDelegate(HostID remote, RmiContext rmiContext, string authkey, long roomId, string sessionKey);
		/// delegate instance for remote function called from stub. Set callback function to this variable.
		public RequestLogonDelegate RequestLogon = 
			delegate ( HostID remote, RmiContext rmiContext, string authkey, long roomId, string sessionKey ) {return false;};
		

		/// delegate type for remote function called from stub.
		public delegate bool RequestChannelChangeDelegate(HostID remote, RmiContext rmiContext, long roomId);
		/// delegate instance for remote function called from stub. Set callback function to this variable.
		public RequestChannelChangeDelegate RequestChannelChange = 
			delegate ( HostID remote, RmiContext rmiContext, long roomId ) {return false;};
		

		/// delegate type for remote function called from stub.
		public delegate bool RequestChatDelegate(HostID remote, RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt);
		/// delegate instance for remote function called from stub. Set callback function to this variable.
		public RequestChatDelegate RequestChat = 
			delegate ( HostID remote, RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt ) {return false;};
		

		/// delegate type for remote function called from stub.
		public delegate bool RequestNoticeDelegate(HostID remote, RmiContext rmiContext, string notice, int interval, string user_seq);
		/// delegate instance for remote function called from stub. Set callback function to this variable.
		public RequestNoticeDelegate RequestNotice = 
			delegate ( HostID remote, RmiContext rmiContext, string notice, int interval, string user_seq ) {return false;};
		
		/// Set callback function to this delegate instance if you want to enable profiling. 
		public BeforeRmiInvocationDelegate BeforeRmiInvocation = ( BeforeRmiSummary summary ) => { } ;
		/// Set callback function to this delegate instance if you want to enable profiling. 
		public AfterRmiInvocationDelegate AfterRmiInvocation = ( AfterRmiSummary summary ) => { } ;
	}
}
