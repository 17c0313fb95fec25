// Stand-in for the base engine's TransformerReceiver: the start of a pipeline whose events become
// the source of a transformation; running it is the engine's own work.
namespace net.sf.saxon.@event
{
	public class TransformerReceiver : ProxyReceiver
	{
		private readonly net.sf.saxon.trans.XsltController controller;

		private Receiver destination;

		public TransformerReceiver(net.sf.saxon.trans.XsltController controller)
		{
			this.controller = controller;
		}

		public virtual net.sf.saxon.trans.XsltController getController()
		{
			return controller;
		}

		public virtual void setDestination(Receiver destination)
		{
			this.destination = destination;
		}

		public virtual Receiver getDestination()
		{
			return destination;
		}
	}
}
