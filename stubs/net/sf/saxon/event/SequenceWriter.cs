// Stand-in for the base engine's SequenceWriter: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class SequenceWriter : net.sf.saxon.@event.SequenceReceiver
	{
		public SequenceWriter()
		{
		}

		public SequenceWriter(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			setPipelineConfiguration(pipelineConfiguration0);
		}

		public virtual void write(net.sf.saxon.om.Item item)
		{
		}

		public virtual void write(object arg0)
		{
		}
	}
}
