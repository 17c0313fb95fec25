// Stand-in for the base engine's StartTagBuffer: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class StartTagBuffer : net.sf.saxon.@event.PathMaintainer, net.sf.saxon.om.NamespaceResolver, net.sf.saxon.@event.Receiver
	{
		public StartTagBuffer()
		{
		}

		public StartTagBuffer(object arg0)
		{
		}

		public net.sf.saxon.tree.util.AttributeCollectionImpl bufferedAttributes;

		public net.sf.saxon.om.NodeName elementNameCode;

		public net.sf.saxon.om.NamespaceBinding[] namespaces;

		public int namespacesSize;

		public string systemId;

		public virtual bool hasAttributeInNamespace(string uri)
		{
			for (int i = 0; bufferedAttributes != null && i < bufferedAttributes.getLength(); i++)
			{
				if (bufferedAttributes.getURI(i) == uri)
				{
					return true;
				}
			}
			return false;
		}

		public virtual void close()
		{
		}

		public virtual void endElement()
		{
		}

		public virtual net.sf.saxon.om.AttributeCollection getAllAttributes()
		{
			throw new net.sf.saxon.trans.XPathException("StartTagBuffer.getAllAttributes is not available in the engine stand-in");
		}

		public virtual string getAttribute(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("StartTagBuffer.getAttribute is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("StartTagBuffer.getConfiguration is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getLocalNamespaces()
		{
			throw new net.sf.saxon.trans.XPathException("StartTagBuffer.getLocalNamespaces is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return pipelineConfiguration;
		}

		public virtual void open()
		{
		}

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			this.pipelineConfiguration = pipelineConfiguration0;
		}

		private object underlyingReceiver;

		public virtual void setUnderlyingReceiver(object arg0)
		{
			this.underlyingReceiver = arg0;
		}

		public virtual void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
		}

		public virtual void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, int locationId, int properties)
		{
		}

		public virtual void startElement(net.sf.saxon.om.NodeName nodeName0, net.sf.saxon.type.SchemaType schemaType1, object arg2, int arg3)
		{
		}

		private bool hasChildren;

		public virtual void setHasChildren(bool arg0)
		{
			this.hasChildren = arg0;
		}

		public virtual string getURIForPrefix(string arg0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("StartTagBuffer.getURIForPrefix is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator iteratePrefixes()
		{
			throw new net.sf.saxon.trans.XPathException("StartTagBuffer.iteratePrefixes is not available in the engine stand-in");
		}
	}
}
