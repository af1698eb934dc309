// Replacement for ProudNet's RmiProxy: base of the generated senders. RmiSend hands the marshaled
// message (RmiID first, then the arguments) to the NetClient it is attached to, which writes it as
// one length-prefixed frame.
namespace Nettention.Proud
{
	public abstract class RmiProxy
	{
		public NetClient core { get; internal set; }

		public abstract RmiID[] GetRmiIDList();

		protected bool RmiSend(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
		{
			return core != null && core.Send(remotes, msg);
		}
	}
}
