// Replacement for ProudNet's Marshaler: static Write/Read of the argument types the generated chat
// proxies and stubs pass (string, long, int, byte). Not sealed: FKChatMarshaler derives from it.
namespace Nettention.Proud
{
	public class Marshaler
	{
		public static void Write(Message msg, string v) { msg.Write(v); }
		public static void Write(Message msg, long v) { msg.Write(v); }
		public static void Write(Message msg, int v) { msg.Write(v); }
		public static void Write(Message msg, byte v) { msg.Write(v); }

		public static bool Read(Message msg, out string v) { return msg.Read(out v); }
		public static bool Read(Message msg, out long v) { return msg.Read(out v); }
		public static bool Read(Message msg, out int v) { return msg.Read(out v); }
		public static bool Read(Message msg, out byte v) { return msg.Read(out v); }
	}
}
