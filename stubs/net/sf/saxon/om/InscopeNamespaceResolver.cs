// Stand-in for the base engine's InscopeNamespaceResolver: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class InscopeNamespaceResolver : java.lang.Object, net.sf.saxon.om.NamespaceResolver
	{
		public InscopeNamespaceResolver()
		{
		}

		private NodeInfo node;

		public InscopeNamespaceResolver(object arg0)
		{
			node = (NodeInfo)arg0;
			if (node != null && node.getNodeKind() != net.sf.saxon.type.Type.ELEMENT)
			{
				node = node.getParent();
			}
		}

		// The nearest declaration of the prefix on the node or its ancestors; the default namespace
		// only when asked for.
		public virtual string getURIForPrefix(string arg0, bool arg1)
		{
			if (arg0.Length == 0 && !arg1)
			{
				return "";
			}
			if (arg0 == "xml")
			{
				return net.sf.saxon.lib.NamespaceConstant.XML;
			}
			for (NodeInfo element = node; element != null && element.getNodeKind() == net.sf.saxon.type.Type.ELEMENT; element = element.getParent())
			{
				NamespaceBinding[] declared = element.getDeclaredNamespaces(null);
				for (int i = 0; declared != null && i < declared.Length && declared[i] != null; i++)
				{
					if (declared[i].getPrefix() == arg0)
					{
						return declared[i].getURI();
					}
				}
			}
			return arg0.Length == 0 ? "" : null;
		}

		public virtual global::java.util.Iterator iteratePrefixes()
		{
			throw new net.sf.saxon.trans.XPathException("InscopeNamespaceResolver.iteratePrefixes is not available in the engine stand-in");
		}
	}
}
