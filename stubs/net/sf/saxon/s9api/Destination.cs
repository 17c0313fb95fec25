// Stand-in for the base engine's Destination: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class Destination : java.lang.Object
	{
		public virtual void close()
		{
		}

		public virtual net.sf.saxon.@event.Receiver getReceiver(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Destination.getReceiver is not available in the engine stand-in");
		}
	}
}
