// Stand-in for the base engine's Sink: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class Sink : net.sf.saxon.@event.SequenceReceiver, net.sf.saxon.@event.Receiver
	{
		public Sink()
		{
		}

		public Sink(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0) : base(pipelineConfiguration0)
		{
		}

		string net.sf.saxon.@event.Receiver.getSystemId()
		{
			return getSystemId();
		}

		void net.sf.saxon.@event.Receiver.setSystemId(string systemId)
		{
			setSystemId(systemId);
		}
	}
}
