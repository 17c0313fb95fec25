// Stand-in for the base engine's IgnorableSpaceStrippingRule: the rule that strips whitespace-only
// text where it is ignorable, in elements whose type allows element content only.
namespace net.sf.saxon.om
{
	public class IgnorableSpaceStrippingRule : SpaceStrippingRule
	{
		private static readonly IgnorableSpaceStrippingRule THE_INSTANCE = new IgnorableSpaceStrippingRule();

		public static net.sf.saxon.om.SpaceStrippingRule getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
