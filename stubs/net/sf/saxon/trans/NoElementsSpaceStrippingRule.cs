// Stand-in for the base engine's NoElementsSpaceStrippingRule: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class NoElementsSpaceStrippingRule : java.lang.Object
	{
		public static net.sf.saxon.om.SpaceStrippingRule getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("NoElementsSpaceStrippingRule.getInstance is not available in the engine stand-in");
		}
	}
}
