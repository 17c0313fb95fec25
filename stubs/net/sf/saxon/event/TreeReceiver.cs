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
			this.nextReceiver = (net.sf.saxon.@event.Receiver)arg0;
			if (nextReceiver != null)
			{
				base.setPipelineConfiguration(nextReceiver.getPipelineConfiguration());
			}
		}

		private net.sf.saxon.@event.Receiver nextReceiver;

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
