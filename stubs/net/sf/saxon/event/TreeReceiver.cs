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
