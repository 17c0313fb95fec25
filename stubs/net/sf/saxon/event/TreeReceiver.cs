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

		public virtual net.sf.saxon.@event.Receiver getNextReceiver()
		{
			return nextReceiver;
		}

		public override void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
		{
			base.setPipelineConfiguration(pipe);
			if (nextReceiver != null && nextReceiver.getPipelineConfiguration() != pipe)
			{
				nextReceiver.setPipelineConfiguration(pipe);
			}
		}

		public override void setSystemId(string systemId)
		{
			base.setSystemId(systemId);
			nextReceiver.setSystemId(systemId);
		}

		public override void open()
		{
			nextReceiver.open();
		}

		public override void close()
		{
			nextReceiver.close();
		}

		public override void startDocument(int properties)
		{
			nextReceiver.startDocument(properties);
		}

		public override void endDocument()
		{
			nextReceiver.endDocument();
		}

		public override void setUnparsedEntity(string name, string systemID, string publicID)
		{
			nextReceiver.setUnparsedEntity(name, systemID, publicID);
		}

		public override void startElement(net.sf.saxon.om.NodeName elementName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			nextReceiver.startElement(elementName, typeCode, location, properties);
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			nextReceiver.@namespace(namespaceBindings, properties);
		}

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			nextReceiver.attribute(nameCode, typeCode, value, locationId, properties);
		}

		public override void startContent()
		{
			nextReceiver.startContent();
		}

		public override void endElement()
		{
			nextReceiver.endElement();
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			nextReceiver.characters(chars, locationId, properties);
		}

		public override void processingInstruction(string target, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			nextReceiver.processingInstruction(target, data, locationId, properties);
		}

		public override void comment(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			nextReceiver.comment(chars, locationId, properties);
		}

		/// <summary>
		/// Saxon's TreeReceiver breaks items into events, writing atomic values as text separated
		/// by spaces. This stub passes the item on unchanged.
		/// </summary>
		public override void append(net.sf.saxon.om.Item item, net.sf.saxon.expr.parser.Location locationId, int copyNamespaces)
		{
			nextReceiver.append(item, locationId, copyNamespaces);
		}

		public override void append(net.sf.saxon.om.Item item0)
		{
			nextReceiver.append(item0);
		}

		public override void append(net.sf.saxon.om.Item item0, int arg1, int arg2)
		{
			append(item0, (net.sf.saxon.expr.parser.Location)null, arg2);
		}

		public override bool usesTypeAnnotations()
		{
			return nextReceiver.usesTypeAnnotations();
		}

		string net.sf.saxon.@event.Receiver.getSystemId()
		{
			return getSystemId();
		}

		void net.sf.saxon.@event.Receiver.setSystemId(string systemId)
		{
			setSystemId(systemId);
		}
	}
}
