// Stand-in for the base engine's AbsolutePath: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class AbsolutePath : java.lang.Object
	{
		public virtual void appendAttributeName(net.sf.saxon.om.FingerprintedQName fingerprintedQName0)
		{
		}

		// The path with each name written as Q{uri}local.
		public virtual string getPathUsingUris()
		{
			throw new net.sf.saxon.trans.XPathException("AbsolutePath.getPathUsingUris is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.AbsolutePath pathToNode(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("AbsolutePath.pathToNode is not available in the engine stand-in");
		}
	}
}
