// Stand-in for the base engine's ProxyReceiver: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class ProxyReceiver : SequenceReceiver, Receiver
	{
		private string systemId;

		/// <summary>
		/// Keeps the id here only; Saxon's ProxyReceiver also passes a changed system id on to the
		/// next receiver.
		/// </summary>
		public override void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public override void startElement(global::net.sf.saxon.om.NodeName nameCode, global::net.sf.saxon.type.SchemaType typeCode, global::net.sf.saxon.expr.parser.Location location, int properties)
		{
			nextReceiver.startElement(nameCode, typeCode, location, properties);
		}

		public override void attribute(global::net.sf.saxon.om.NodeName nameCode, global::net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, global::net.sf.saxon.expr.parser.Location locationId, int properties)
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

		public override void processingInstruction(string target, global::java.lang.CharSequence data, global::net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			nextReceiver.processingInstruction(target, data, locationId, properties);
		}

		public override void endDocument()
		{
			nextReceiver.endDocument();
		}

		public override void close()
		{
			nextReceiver.close();
		}

		public ProxyReceiver()
		{
		}

		public ProxyReceiver(object arg0)
		{
			setUnderlyingReceiver(arg0);
		}

		public net.sf.saxon.@event.Receiver nextReceiver;

		/// <summary>
		/// Passes the item on without the location and the copy-namespaces flags, where Saxon's
		/// ProxyReceiver forwards both.
		/// </summary>
		public override void append(net.sf.saxon.om.Item item, net.sf.saxon.expr.parser.Location location, int copyNamespaces)
		{
			nextReceiver.append(item);
		}

		public override void append(net.sf.saxon.om.Item item, int locationId, int copyNamespaces)
		{
			append(item, (net.sf.saxon.expr.parser.Location)null, copyNamespaces);
		}

		public virtual void attribute(int nameCode, int typeCode, global::java.lang.CharSequence value, int locationId, int properties)
		{
		}

		public virtual void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, int locationId, int properties)
		{
			attribute(nameCode, typeCode, value, (net.sf.saxon.expr.parser.Location)null, properties);
		}

		public override void characters(global::java.lang.CharSequence chars, int locationId, int properties)
		{
			characters(chars, (net.sf.saxon.expr.parser.Location)null, properties);
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
		{
			nextReceiver.characters(chars, location, properties);
		}

		public override void characters(object arg0, object arg1, int arg2)
		{
			base.characters(arg0, arg1, arg2);
		}

		public virtual void comment(global::java.lang.CharSequence chars, int locationId, int properties)
		{
			comment(chars, (net.sf.saxon.expr.parser.Location)null, properties);
		}

		public override void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location location, int properties)
		{
			nextReceiver.comment(content, location, properties);
		}

		public override void comment(global::java.lang.CharSequence charSequence0, object arg1, int arg2)
		{
			base.comment(charSequence0, arg1, arg2);
		}

		// A node is passed on as its events, through this receiver; another item as it is.
		public virtual void decompose(net.sf.saxon.om.Item item0, net.sf.saxon.expr.parser.Location location1, int arg2)
		{
			if (item0 is net.sf.saxon.om.NodeInfo)
			{
				((net.sf.saxon.om.NodeInfo)item0).copy(this, net.sf.saxon.om.CopyOptions.ALL_NAMESPACES | net.sf.saxon.om.CopyOptions.TYPE_ANNOTATIONS, location1);
			}
			else
			{
				nextReceiver.append(item0, location1, arg2);
			}
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return getPipelineConfiguration().getConfiguration();
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			return getConfiguration().getNamePool();
		}

		public virtual net.sf.saxon.@event.Receiver getNextReceiver()
		{
			return nextReceiver;
		}

		public override string getSystemId()
		{
			return systemId;
		}

		public virtual net.sf.saxon.@event.Receiver getUnderlyingReceiver()
		{
			return nextReceiver;
		}

		public virtual void @namespace(int namespaceCode, int properties)
		{
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			nextReceiver.@namespace(namespaceBindings, properties);
		}

		public virtual void @namespace(net.sf.saxon.om.NamespaceBinding namespaceBinding, int properties)
		{
			@namespace((net.sf.saxon.om.NamespaceBindingSet)namespaceBinding, properties);
		}

		public override void @namespace(object arg0, int arg1)
		{
			base.@namespace(arg0, arg1);
		}

		public override void open()
		{
			nextReceiver.open();
		}

		public override void processingInstruction(string target, global::java.lang.CharSequence data, int locationId, int properties)
		{
			processingInstruction(target, data, (net.sf.saxon.expr.parser.Location)null, properties);
		}

		public override void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
		{
			base.setPipelineConfiguration(pipe);
			if (nextReceiver != null && nextReceiver.getPipelineConfiguration() != pipe)
			{
				nextReceiver.setPipelineConfiguration(pipe);
			}
		}

		public virtual void setUnderlyingReceiver(object arg0)
		{
			nextReceiver = (Receiver)arg0;
			if (nextReceiver != null && base.getPipelineConfiguration() == null)
			{
				base.setPipelineConfiguration(nextReceiver.getPipelineConfiguration());
			}
		}

		public override void setUnparsedEntity(string name, string uri, string publicId)
		{
			nextReceiver.setUnparsedEntity(name, uri, publicId);
		}

		public override void startDocument(int properties)
		{
			nextReceiver.startDocument(properties);
		}

		public virtual void startElement(int nameCode, int typeCode, int locationId, int properties)
		{
		}

		public virtual void startElement(net.sf.saxon.om.NodeName elementName, net.sf.saxon.type.SchemaType typeCode, int locationId, int properties)
		{
			startElement(elementName, typeCode, (net.sf.saxon.expr.parser.Location)null, properties);
		}

		public override bool usesTypeAnnotations()
		{
			return nextReceiver.usesTypeAnnotations();
		}
	}
}
