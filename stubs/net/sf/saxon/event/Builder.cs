// Stand-in for the base engine's Builder: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class Builder : java.lang.Object, net.sf.saxon.@event.Receiver
	{
		public virtual void close()
		{
		}

		/// <summary>
		/// Throws here, unlike the engine, which returns the root of the tree being built.
		/// </summary>
		public virtual net.sf.saxon.om.NodeInfo getCurrentRoot()
		{
			throw new net.sf.saxon.trans.XPathException("Builder.getCurrentRoot is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return pipelineConfiguration;
		}

		public virtual void reset()
		{
		}

		private object baseURI;

		public virtual void setBaseURI(object arg0)
		{
			this.baseURI = arg0;
		}

		private object lineNumbering;

		public virtual void setLineNumbering(object arg0)
		{
			this.lineNumbering = arg0;
		}

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			this.pipelineConfiguration = pipelineConfiguration0;
		}

		private bool timing;

		public virtual void setTiming(bool arg0)
		{
			this.timing = arg0;
		}

		public virtual void attribute(net.sf.saxon.om.NodeName attName, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location location, int properties)
		{
		}

		public virtual void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
		{
		}

		public virtual void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location location, int properties)
		{
		}

		public virtual void endDocument()
		{
		}

		public virtual void endElement()
		{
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

		public virtual void processingInstruction(string name, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location location, int properties)
		{
		}

		private string systemId;

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public virtual void setUnparsedEntity(string arg0, string arg1, string arg2)
		{
		}

		public virtual void startContent()
		{
		}

		public virtual void startDocument(int arg0)
		{
		}

		public virtual void startElement(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
		}

		public virtual bool usesTypeAnnotations()
		{
			throw new net.sf.saxon.trans.XPathException("Builder.usesTypeAnnotations is not available in the engine stand-in");
		}
	}
}
