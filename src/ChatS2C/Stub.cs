#pragma warning disable 1591

namespace ChatS2C
{
	internal class Stub : Nettention.Proud.RmiStub
	{
		/// <summary>
		/// Each name constant labels one call in PostCheckReadMessage, NotifyCallFromStub,
		/// ShowNotImplementedRmiWarning and both profiling summaries.
		/// </summary>
		const string RmiName_ResponseLogon = "ResponseLogon";
		const string RmiName_ResponseChannelChange = "ResponseChannelChange";
		const string RmiName_ResponseChat = "ResponseChat";
		const string RmiName_ResponseNotice = "ResponseNotice";
		const string RmiName_First = "ResponseLogon";

		// The Invocation summary of remote methods
		public Nettention.Proud.RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = delegate(Nettention.Proud.AfterRmiSummary summary) {};
		/// <summary>
		/// Both hooks start as empty delegates so they can be invoked without a null check; they
		/// are only called when enableStubProfiling is true.
		/// </summary>
		public Nettention.Proud.RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = delegate(Nettention.Proud.BeforeRmiSummary summary) {};

		// Declaration of stub method pointers on S2C skeleton (direction = S2C)
		public delegate bool ResponseLogonDelegate( Nettention.Proud.HostID remote,  Nettention.Proud.RmiContext rmiContext, ChatResultCode result, long roomId);
		/// <summary>
		/// Every handler field starts as a delegate returning false, which ProcessReceivedMessage
		/// reports through ShowNotImplementedRmiWarning, so application code should replace it with
		/// a delegate that returns true once it has handled the call.
		/// </summary>
		public ResponseLogonDelegate ResponseLogon = delegate( Nettention.Proud.HostID remote,  Nettention.Proud.RmiContext rmiContext, ChatResultCode result, long roomId) { return false; };

		public delegate bool ResponseChannelChangeDelegate( Nettention.Proud.HostID remote,  Nettention.Proud.RmiContext rmiContext, ChatResultCode result, long roomId );
		public ResponseChannelChangeDelegate ResponseChannelChange = delegate( Nettention.Proud.HostID remote,  Nettention.Proud.RmiContext rmiContext, ChatResultCode result, long roomId ) { return false; };

		/// <summary>
		/// The ResponseChat case reads the eight values in exactly this parameter order, so the
		/// delegate signature and the read sequence must change together.
		/// </summary>
		public delegate bool ResponseChatDelegate( Nettention.Proud.HostID remote,  Nettention.Proud.RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt );
		public ResponseChatDelegate ResponseChat = delegate( Nettention.Proud.HostID remote,  Nettention.Proud.RmiContext rmiContext, string nick_name, byte chat_type, byte get_type, string chat, int index, string user_seq, int card_index, string chat_dt ) { return false; };

		/// <summary>
		/// notice and interval arrive in this order, matching the two reads in the ResponseNotice
		/// case.
		/// </summary>
		public delegate bool ResponseNoticeDelegate( Nettention.Proud.HostID remote,  Nettention.Proud.RmiContext rmiContext, string notice, int interval );
		public ResponseNoticeDelegate ResponseNotice = delegate( Nettention.Proud.HostID remote,  Nettention.Proud.RmiContext rmiContext, string notice, int interval ) { return false; };

		/// <summary>
		/// Returns false, with the read offset put back, when the call ID cannot be read or is not
		/// one of this stub's four IDs; otherwise it returns true after dispatching, whatever the
		/// handler itself returned.
		/// </summary>
		public override bool ProcessReceivedMessage(Nettention.Proud.ReceivedMessage pa, object hostTag)
		{
			Nettention.Proud.HostID remote = pa.RemoteHostID;
			// A message from HostID_None only raises a warning; decoding and dispatch still go
			// ahead with that host ID.
			if(remote == Nettention.Proud.HostID.HostID_None)
				ShowUnknownHostIDWarning(remote);

			Nettention.Proud.Message __msg = pa.ReadOnlyMessage;
			// The offset is saved before the ID is read so that a rejected message is handed back
			// with its read position unchanged.
			int __msgOldPos = __msg.ReadOffset;	// to restore read position if parameter reading fails.

			Nettention.Proud.RmiID __rmiID;
			// If even the call ID cannot be read, nothing has been consumed from the caller's
			// point of view once the offset is restored.
			if(__msg.Read(out __rmiID)==false)
			{
				__msg.ReadOffset = __msgOldPos;
				return false;
			}

			switch (__rmiID)
			{
				case Common.RmiID_ResponseLogon:	// S2C::ResponseLogon
				{
					// The context copies the sender, relay flag, host tag, and encryption and
					// compression modes from the received message, so the handler can tell how the
					// call arrived.
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// ChatResultCode is read through FKChatService.FKChatMarshaler and roomId
					// through the library marshaler, in that order; swapping the reads would
					// decode the bytes into the wrong fields.
					ChatResultCode result; FKChatService.FKChatMarshaler.Read(__msg, out result);
					long roomId; Nettention.Proud.Marshaler.Read(__msg, out roomId);

					// The post-read check runs after all parameters are consumed and before any
					// logging or handler call.
					core.PostCheckReadMessage(__msg, RmiName_ResponseLogon);
					if ( enableNotifyCallFromStub )
					{
						// The log text joins each argument with a trailing comma, so a result
						// value R and roomId 42 give "R,42,".
						string comment = string.Empty;
						comment += result.ToString() + ",";
						comment += roomId.ToString() + ",";
						NotifyCallFromStub(Common.RmiID_ResponseLogon, RmiName_ResponseLogon, comment);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary summary = new Nettention.Proud.BeforeRmiSummary();
						summary.rmiID = Common.RmiID_ResponseLogon;
						summary.rmiName = RmiName_ResponseLogon;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					
					// The start time is taken even when profiling is off; with profiling on, a
					// start of 1000 ms and an end of 1012 ms give an elapsedTime of 12.
					long elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs(); 
					bool __handled = ResponseLogon(remote,rmiContext , result, roomId );
					// An unhandled call only produces a warning, and the method still returns
					// true, so the message counts as consumed.
					if (__handled == false)
						core.ShowNotImplementedRmiWarning(RmiName_ResponseLogon );
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary summary = new Nettention.Proud.AfterRmiSummary();
						summary.rmiID = Common.RmiID_ResponseLogon;
						summary.rmiName = RmiName_ResponseLogon;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - elapsedTime;
						AfterRmiInvocation(summary);
					}
				}
				break;


				case Common.RmiID_ResponseChannelChange:	// S2C::ResponseChannelChange
				{
					// ResponseChannelChange has the same wire layout as ResponseLogon: a
					// ChatResultCode followed by a long room ID.
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					ChatResultCode result; FKChatService.FKChatMarshaler.Read(__msg, out result);
					long roomId; Nettention.Proud.Marshaler.Read(__msg, out roomId);

					core.PostCheckReadMessage(__msg, RmiName_ResponseChannelChange);
					if ( enableNotifyCallFromStub )
					{
						string comment = string.Empty;
						comment += result.ToString() + ",";
						comment += roomId.ToString() + ",";
						NotifyCallFromStub(Common.RmiID_ResponseChannelChange, RmiName_ResponseChannelChange, comment);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary summary = new Nettention.Proud.BeforeRmiSummary();
						summary.rmiID = Common.RmiID_ResponseChannelChange;
						summary.rmiName = RmiName_ResponseChannelChange;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					
					long elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs(); 
					bool __handled = ResponseChannelChange(remote,rmiContext , result, roomId );
					if (__handled == false)
						core.ShowNotImplementedRmiWarning(RmiName_ResponseChannelChange );
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary summary = new Nettention.Proud.AfterRmiSummary();
						summary.rmiID = Common.RmiID_ResponseChannelChange;
						summary.rmiName = RmiName_ResponseChannelChange;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - elapsedTime;
						AfterRmiInvocation(summary);
					}
				}
				break;


				case Common.RmiID_ResponseChat:	// S2C::ResponseChat
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// The eight fields are read strictly in sequence from the same message, and
					// each read advances the offset for the next one.
					string nick_name; Nettention.Proud.Marshaler.Read(__msg, out nick_name);
					byte chat_type; Nettention.Proud.Marshaler.Read(__msg, out chat_type);
					byte get_type; Nettention.Proud.Marshaler.Read(__msg, out get_type);
					string chat; Nettention.Proud.Marshaler.Read(__msg, out chat);
					int index; Nettention.Proud.Marshaler.Read(__msg, out index);
					string user_seq; Nettention.Proud.Marshaler.Read(__msg, out user_seq);
					int card_index; Nettention.Proud.Marshaler.Read(__msg, out card_index);
					string chat_dt; Nettention.Proud.Marshaler.Read(__msg, out chat_dt);

					core.PostCheckReadMessage(__msg, RmiName_ResponseChat);
					if ( enableNotifyCallFromStub )
					{
						// The eight arguments are logged in read order, each followed by a comma.
						string comment = string.Empty;
						comment += nick_name.ToString() + ",";
						comment += chat_type.ToString() + ",";
						comment += get_type.ToString() + ",";
						comment += chat.ToString() + ",";
						comment += index.ToString() + ",";
						comment += user_seq.ToString() + ",";
						comment += card_index.ToString() + ",";
						comment += chat_dt.ToString() + ",";
						NotifyCallFromStub(Common.RmiID_ResponseChat, RmiName_ResponseChat, comment);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary summary = new Nettention.Proud.BeforeRmiSummary();
						summary.rmiID = Common.RmiID_ResponseChat;
						summary.rmiName = RmiName_ResponseChat;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					
					long elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs(); 
					// Arguments are passed in the same order they were read, matching
					// ResponseChatDelegate.
					bool __handled = ResponseChat(remote,rmiContext , nick_name, chat_type, get_type, chat, index, user_seq, card_index, chat_dt );
					if (__handled == false)
						core.ShowNotImplementedRmiWarning(RmiName_ResponseChat );
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary summary = new Nettention.Proud.AfterRmiSummary();
						summary.rmiID = Common.RmiID_ResponseChat;
						summary.rmiName = RmiName_ResponseChat;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - elapsedTime;
						AfterRmiInvocation(summary);
					}
				}
				break;


				case Common.RmiID_ResponseNotice:	// S2C::ResponseNotice
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// The notice text is read before the interval integer.
					string notice; Nettention.Proud.Marshaler.Read(__msg, out notice);
					int interval; Nettention.Proud.Marshaler.Read(__msg, out interval);

					core.PostCheckReadMessage(__msg, RmiName_ResponseNotice);
					if ( enableNotifyCallFromStub )
					{
						string comment = string.Empty;
						comment += notice.ToString() + ",";
						comment += interval.ToString() + ",";
						NotifyCallFromStub(Common.RmiID_ResponseNotice, RmiName_ResponseNotice, comment);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary summary = new Nettention.Proud.BeforeRmiSummary();
						summary.rmiID = Common.RmiID_ResponseNotice;
						summary.rmiName = RmiName_ResponseNotice;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					
					long elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs(); 
					// A false return from the notice handler leads to the same not-implemented
					// warning as in the other cases.
					bool __handled = ResponseNotice(remote,rmiContext , notice, interval );
					if (__handled == false)
						core.ShowNotImplementedRmiWarning(RmiName_ResponseNotice );
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary summary = new Nettention.Proud.AfterRmiSummary();
						summary.rmiID = Common.RmiID_ResponseNotice;
						summary.rmiName = RmiName_ResponseNotice;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - elapsedTime;
						AfterRmiInvocation(summary);
					}
				}
				break;

				default:
					// An unknown call ID restores the offset saved before the ID read and returns
					// false, leaving the message for the caller to route elsewhere.
					__msg.ReadOffset = __msgOldPos;
					return false;
			}
			// This point is reached only after one of the four cases has dispatched its call.
			return true;
		}


		/// <summary>
		/// The list of call IDs this stub accepts comes from Common.RmiIDList rather than from the
		/// four switch cases.
		/// </summary>
		public override Nettention.Proud.RmiID[] GetRmiIDList { get{ return Common.RmiIDList; } }
	
	} // internal class Stub : Nettention.Proud.RmiStub
} // namespace ChatS2C

#pragma warning restore 1591
