// Stand-in for the base engine's TreeReceiver: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class TreeReceiver : net.sf.saxon.@event.SequenceReceiver, net.sf.saxon.@event.Receiver
	{
		public TreeReceiver()
		{
		}

		public TreeReceiver(object arg0)
		{
		}

		public virtual void append(net.sf.saxon.om.Item item0, int arg1, int arg2)
		{
		}

		public virtual void close()
		{
		}

		public virtual void endDocument()
		{
		}

		public virtual void open()
		{
		}

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			this.pipelineConfiguration = pipelineConfiguration0;
		}

		public virtual void startDocument(int arg0)
		{
		}

		string net.sf.saxon.@event.Receiver.getSystemId()
		{
			return (string)(object)getSystemId();
		}

		void net.sf.saxon.@event.Receiver.setSystemId(string systemId)
		{
			setSystemId(systemId);
		}
	}
}
