// Stand-in for the base engine's SequenceWriter: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class SequenceWriter : net.sf.saxon.@event.SequenceReceiver
	{
		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		public SequenceWriter()
		{
		}

		public SequenceWriter(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			this.pipelineConfiguration = pipelineConfiguration0;
		}

		public virtual void close()
		{
		}

		public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return pipelineConfiguration;
		}

		public virtual void write(net.sf.saxon.om.Item item)
		{
		}

		public virtual void write(object arg0)
		{
		}
	}
}
