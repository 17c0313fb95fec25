// Stand-in for the base engine's TreeWalker: the members that the files call or override.
namespace net.sf.saxon.pull
{
	public class TreeWalker : java.lang.Object
	{
		public static net.sf.saxon.pull.PullProvider makeTreeWalker(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("TreeWalker.makeTreeWalker is not available in the engine stand-in");
		}
	}
}
