// Stand-in for the base engine's SequenceReceiver: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class SequenceReceiver : java.lang.Object, net.sf.saxon.@event.Receiver
	{
		public SequenceReceiver()
		{
		}

		public SequenceReceiver(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			this.pipelineConfiguration = pipelineConfiguration0;
		}

		/// <summary>
		/// In this stub this overload does nothing. Saxon's passes the item on to the
		/// three-argument append.
		/// </summary>
		public virtual void append(net.sf.saxon.om.Item item, net.sf.saxon.expr.parser.Location locationId, int copyNamespaces)
		{
		}

		public virtual void append(net.sf.saxon.om.Item item0)
		{
		}

		public virtual void append(net.sf.saxon.om.Item item0, int arg1, int arg2)
		{
		}

		public virtual void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public virtual void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public virtual void characters(global::java.lang.CharSequence charSequence0, int arg1, int arg2)
		{
		}

		// Overloads with looser argument types, declared here beside the Receiver members (not in a
		// subclass) so that a call with the exact types still binds to the Receiver member.
		public virtual void characters(object arg0, object arg1, int arg2)
		{
			characters((global::java.lang.CharSequence)arg0, arg1 as net.sf.saxon.expr.parser.Location, arg2);
		}

		public virtual void comment(global::java.lang.CharSequence charSequence0, object arg1, int arg2)
		{
			comment(charSequence0, arg1 as net.sf.saxon.expr.parser.Location, arg2);
		}

		public virtual void @namespace(object arg0, int arg1)
		{
			@namespace((net.sf.saxon.om.NamespaceBindingSet)arg0, arg1);
		}

		public virtual void close()
		{
		}

		public virtual void comment(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public virtual void endDocument()
		{
		}

		public virtual void endElement()
		{
		}

		public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return pipelineConfiguration;
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
		}

		public virtual void open()
		{
		}

		public virtual void processingInstruction(string target, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public virtual void processingInstruction(string arg0, global::java.lang.CharSequence charSequence1, int arg2, int arg3)
		{
		}

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
		{
			this.pipelineConfiguration = pipe;
		}

		public virtual void setUnparsedEntity(string name, string systemID, string publicID)
		{
		}

		public virtual void startContent()
		{
		}

		public virtual void startDocument(int properties)
		{
		}

		public virtual void startElement(net.sf.saxon.om.NodeName elementName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
		}

		public virtual void startElement(object arg0, net.sf.saxon.type.SchemaType schemaType1, object arg2, int arg3)
		{
		}

		/// <summary>
		/// Throws in this stub. Saxon's SequenceReceiver returns false.
		/// </summary>
		public virtual bool usesTypeAnnotations()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceReceiver.usesTypeAnnotations is not available in the engine stand-in");
		}

		string net.sf.saxon.@event.Receiver.getSystemId()
		{
			return getSystemId();
		}

		void net.sf.saxon.@event.Receiver.setSystemId(string systemId)
		{
			setSystemId(systemId);
		}

		private string systemId;

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}
	}
}
