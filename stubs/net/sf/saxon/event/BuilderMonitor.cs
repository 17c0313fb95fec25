// Stand-in for the base engine's BuilderMonitor: a filter in front of a tree builder that can mark the next node built and hand it back.
namespace net.sf.saxon.@event
{
	public abstract class BuilderMonitor : net.sf.saxon.@event.ProxyReceiver
	{
		public BuilderMonitor(net.sf.saxon.@event.Receiver next) : base(next)
		{
		}

		public abstract void markNextNode(int nodeKind);

		public abstract net.sf.saxon.om.NodeInfo getMarkedNode();
	}
}
