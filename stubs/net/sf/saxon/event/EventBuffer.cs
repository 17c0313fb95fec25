// Stand-in for the base engine's EventBuffer: a receiver that keeps the events it is sent and replays them to another receiver.
namespace net.sf.saxon.@event
{
	public class EventBuffer : net.sf.saxon.@event.SequenceReceiver
	{
		private readonly global::System.Collections.Generic.List<global::System.Action<net.sf.saxon.@event.Receiver>> events = new global::System.Collections.Generic.List<global::System.Action<net.sf.saxon.@event.Receiver>>();

		public EventBuffer(net.sf.saxon.@event.PipelineConfiguration pipe) : base(pipe)
		{
		}

		public override void startDocument(int properties) => events.Add(r => r.startDocument(properties));

		public override void endDocument() => events.Add(r => r.endDocument());

		public override void startElement(net.sf.saxon.om.NodeName elementName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties) => events.Add(r => r.startElement(elementName, typeCode, location, properties));

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties) => events.Add(r => r.attribute(nameCode, typeCode, value, locationId, properties));

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties) => events.Add(r => r.@namespace(namespaceBindings, properties));

		public override void startContent() => events.Add(r => r.startContent());

		public override void endElement() => events.Add(r => r.endElement());

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			string s = chars.ToString();
			events.Add(r => r.characters(global::java.lang.CharSequence.Cast(s), locationId, properties));
		}

		public override void processingInstruction(string target, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			string s = data.ToString();
			events.Add(r => r.processingInstruction(target, global::java.lang.CharSequence.Cast(s), locationId, properties));
		}

		public override void comment(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			string s = chars.ToString();
			events.Add(r => r.comment(global::java.lang.CharSequence.Cast(s), locationId, properties));
		}

		public override void append(net.sf.saxon.om.Item item, net.sf.saxon.expr.parser.Location locationId, int copyNamespaces) => events.Add(r => r.append(item, locationId, copyNamespaces));

		public override void append(net.sf.saxon.om.Item item) => append(item, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);

		public override void close()
		{
		}

		public virtual void replay(net.sf.saxon.@event.Receiver @out)
		{
			foreach (global::System.Action<net.sf.saxon.@event.Receiver> e in events)
			{
				e(@out);
			}
		}
	}
}
