// Stand-in for the base engine's VirtualNode: the members that the files call or override.
namespace net.sf.saxon.dotnet
{
	public class VirtualNode : java.lang.Object
	{
		public virtual object getRealNode()
		{
			throw new net.sf.saxon.trans.XPathException("VirtualNode.getRealNode is not available in the engine stand-in");
		}
	}
}
