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
			setUnderlyingReceiver(arg0);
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

		public virtual net.sf.saxon.om.AttributeCollection getAllAttributes()
		{
			throw new net.sf.saxon.trans.XPathException("StartTagBuffer.getAllAttributes is not available in the engine stand-in");
		}

		public virtual string getAttribute(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("StartTagBuffer.getAttribute is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getLocalNamespaces()
		{
			throw new net.sf.saxon.trans.XPathException("StartTagBuffer.getLocalNamespaces is not available in the engine stand-in");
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
