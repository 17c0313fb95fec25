// Stand-in for the base engine's BinaryTextDecoder: a filter in front of the text output method that
// passes events on.
namespace net.sf.saxon.serialize
{
	public class BinaryTextDecoder : net.sf.saxon.@event.ProxyReceiver
	{
		public BinaryTextDecoder(net.sf.saxon.@event.Receiver next, java.util.Properties details) : base(next)
		{
		}
	}
}
