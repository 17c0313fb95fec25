// Stand-in for the base engine's SequenceWrapper: the members that the files call or override.
namespace net.sf.saxon.serialize
{
	public class SequenceWrapper : net.sf.saxon.@event.SequenceReceiver
	{
		public SequenceWrapper()
		{
		}

		private net.sf.saxon.@event.Receiver destination;

		public SequenceWrapper(net.sf.saxon.@event.Receiver receiver0)
		{
			destination = receiver0;
		}

		public virtual net.sf.saxon.@event.Receiver getDestination()
		{
			return destination;
		}

		public const string RESULT_NS = "urn:x-engine-stand-in:result";

		public override void append(net.sf.saxon.om.Item item, net.sf.saxon.expr.parser.Location locationId, int copyNamespaces)
		{
		}

		public override void open()
		{
		}
	}
}
