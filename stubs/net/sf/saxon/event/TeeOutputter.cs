// Stand-in for the base engine's TeeOutputter: passes every event on to two receivers.
namespace net.sf.saxon.@event
{
	public class TeeOutputter : net.sf.saxon.@event.PathMaintainer, net.sf.saxon.@event.Receiver
	{
		private net.sf.saxon.@event.Receiver second;

		public TeeOutputter()
		{
		}

		public TeeOutputter(object arg0, object arg1)
		{
			setUnderlyingReceiver(arg0);
			second = (net.sf.saxon.@event.Receiver)arg1;
		}

		public virtual void setSecondDestination(net.sf.saxon.@event.Receiver destination)
		{
			second = destination;
		}

		public virtual net.sf.saxon.@event.Receiver getSecondDestination()
		{
			return second;
		}

		public override void open()
		{
			base.open();
			second.open();
		}

		public override void startDocument(int properties)
		{
			base.startDocument(properties);
			second.startDocument(properties);
		}

		public override void endDocument()
		{
			base.endDocument();
			second.endDocument();
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			base.startElement(nameCode, typeCode, location, properties);
			second.startElement(nameCode, typeCode, location, properties);
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			base.@namespace(namespaceBindings, properties);
			second.@namespace(namespaceBindings, properties);
		}

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			base.attribute(nameCode, typeCode, value, locationId, properties);
			second.attribute(nameCode, typeCode, value, locationId, properties);
		}

		public override void startContent()
		{
			base.startContent();
			second.startContent();
		}

		public override void endElement()
		{
			base.endElement();
			second.endElement();
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
		{
			base.characters(chars, location, properties);
			second.characters(chars, location, properties);
		}

		public override void processingInstruction(string target, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			base.processingInstruction(target, data, locationId, properties);
			second.processingInstruction(target, data, locationId, properties);
		}

		public override void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location location, int properties)
		{
			base.comment(content, location, properties);
			second.comment(content, location, properties);
		}

		public override void close()
		{
			base.close();
			second.close();
		}
	}
}
