// Stand-in for the base engine's NamespaceIterator: the members that the files call or override.
namespace net.sf.saxon.tree.util
{
	public class NamespaceIterator : java.lang.Object
	{
		// The in-scope bindings of an element: the nearest declaration of each prefix up the
		// ancestor chain, undeclarations dropped, and the xml prefix.
		public static global::java.util.Iterator iterateNamespaces(object arg0)
		{
			java.util.ArrayList list = new java.util.ArrayList();
			java.util.HashSet seen = new java.util.HashSet();
			for (net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo)arg0; node != null && node.getNodeKind() == net.sf.saxon.type.Type.ELEMENT; node = node.getParent())
			{
				net.sf.saxon.om.NamespaceBinding[] declared = node.getDeclaredNamespaces(null);
				for (int i = 0; declared != null && i < declared.Length && declared[i] != null; i++)
				{
					if (seen.add(declared[i].getPrefix()) && declared[i].getURI().Length != 0)
					{
						list.add(declared[i]);
					}
				}
			}
			if (seen.add("xml"))
			{
				list.add(new net.sf.saxon.om.NamespaceBinding("xml", net.sf.saxon.lib.NamespaceConstant.XML));
			}
			return list.iterator();
		}

		public static void sendNamespaces(net.sf.saxon.om.NodeInfo nodeInfo0, object arg1)
		{
		}
	}
}
