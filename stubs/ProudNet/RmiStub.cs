// Replacement for ProudNet's RmiStub: base of the generated receivers. NetClient.FrameMove offers
// each arrived message to ProcessReceivedMessage; the helpers report through the client's handlers.
namespace Nettention.Proud
{
	public abstract class RmiStub
	{
		public delegate void BeforeRmiInvocationDelegate(BeforeRmiSummary summary);
		public delegate void AfterRmiInvocationDelegate(AfterRmiSummary summary);

		public NetClient core { get; internal set; }
		public bool enableNotifyCallFromStub;
		public bool enableStubProfiling;

		public abstract RmiID[] GetRmiIDList { get; }

		public abstract bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag);

		public void NotifyCallFromStub(RmiID rmiID, string rmiName, string args)
		{
			core?.Report(core.InformationHandler, ErrorType.Ok, rmiName + "(" + args + ")");
		}

		public void ShowUnknownHostIDWarning(HostID remote)
		{
			core?.Report(core.WarningHandler, ErrorType.InvalidPacketFormat, "message from unknown host " + remote);
		}
	}
}
