// Stand-in for the base engine's IgnorableSpaceStrippingRule: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class IgnorableSpaceStrippingRule : java.lang.Object
	{
		public static net.sf.saxon.om.SpaceStrippingRule getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("IgnorableSpaceStrippingRule.getInstance is not available in the engine stand-in");
		}
	}
}
