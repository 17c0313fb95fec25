// Stand-in for the base engine's NamespaceBindingSet: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class NamespaceBindingSet : java.lang.Object
	{
		public virtual global::java.util.Iterator iterator()
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceBindingSet.iterator is not available in the engine stand-in");
		}
	}
}
