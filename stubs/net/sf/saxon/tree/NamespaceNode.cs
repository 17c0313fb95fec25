// Stand-in for the base engine's NamespaceNode: the members that the files call or override.
namespace net.sf.saxon.tree
{
	public class NamespaceNode : java.lang.Object
	{
		public static net.sf.saxon.tree.iter.AxisIterator makeIterator(object arg0, net.sf.saxon.pattern.NodeTest nodeTest1)
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceNode.makeIterator is not available in the engine stand-in");
		}
	}
}
