// Stand-in for the base engine's SignificantItemDetector: passes events on, and runs an action before the first significant one.
namespace net.sf.saxon.@event
{
	public class SignificantItemDetector : net.sf.saxon.@event.ProxyReceiver
	{
		private readonly net.sf.saxon.om.Action trigger;

		private bool found;

		public SignificantItemDetector(net.sf.saxon.@event.Receiver next, net.sf.saxon.om.Action trigger) : base(next)
		{
			this.trigger = trigger;
		}

		// An item is significant unless it is an empty string, a text node with no content, or an empty document.
		public static bool isSignificant(net.sf.saxon.om.Item item)
		{
			return item.getStringValue().Length != 0 || (item is net.sf.saxon.om.NodeInfo && ((net.sf.saxon.om.NodeInfo)item).getNodeKind() != net.sf.saxon.type.Type.TEXT && ((net.sf.saxon.om.NodeInfo)item).getNodeKind() != net.sf.saxon.type.Type.DOCUMENT);
		}

		private void start()
		{
			if (!found)
			{
				found = true;
				trigger.doAction();
			}
		}

		public override void startElement(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			start();
			base.startElement(elemName, typeCode, location, properties);
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (chars.length() != 0)
			{
				start();
			}
			base.characters(chars, location, properties);
		}

		public override void append(net.sf.saxon.om.Item item, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (isSignificant(item))
			{
				start();
			}
			base.append(item, location, properties);
		}
	}
}
