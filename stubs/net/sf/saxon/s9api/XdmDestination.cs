// Stand-in for the base engine's XdmDestination: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class XdmDestination : net.sf.saxon.s9api.Destination
	{
		public virtual net.sf.saxon.s9api.XdmNode getXdmNode()
		{
			throw new net.sf.saxon.trans.XPathException("XdmDestination.getXdmNode is not available in the engine stand-in");
		}
	}
}
