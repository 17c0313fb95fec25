// Stand-in for the base engine's SingleNodeIterator: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class SingleNodeIterator : java.lang.Object
	{
		public static global::java.util.Iterator makeIterator(net.sf.saxon.om.DocumentInfo documentInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("SingleNodeIterator.makeIterator is not available in the engine stand-in");
		}
	}
}
