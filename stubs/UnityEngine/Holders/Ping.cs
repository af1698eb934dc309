// Stands in for Unity's Ping. No ICMP is sent here: the ping counts as answered at once.
namespace UnityEngine
{
	public sealed class Ping
	{
		public Ping(string address) { ip = address; }
		public string ip { get; private set; }
		public bool isDone { get { return true; } }
	}
}
