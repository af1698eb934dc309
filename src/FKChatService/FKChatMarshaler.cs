/*
 * Writes a ChatResultCode as its int value and reads it back the same way, so the enum value
 * survives the round trip through a message.
 */
#region using directives
using Nettention.Proud;
#endregion

namespace FKChatService
{
	internal class FKChatMarshaler : Marshaler
	{
		
		public static void Write(Message msg, ChatResultCode ret)
		{	
			int localValue = (int)ret;
			msg.Write(localValue); 
		}

		public static void Read(Message msg, out ChatResultCode ret)
		{	
			int localValue = default(int); 
			msg.Read(out localValue); 
			ret = (ChatResultCode)localValue;
		}
		
	}
	
}
