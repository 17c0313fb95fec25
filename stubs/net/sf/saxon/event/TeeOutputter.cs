// Stand-in for the base engine's TeeOutputter: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class TeeOutputter : net.sf.saxon.@event.PathMaintainer, net.sf.saxon.@event.Receiver
	{
		public TeeOutputter()
		{
		}

		public TeeOutputter(object arg0, object arg1)
		{
		}
	}
}
