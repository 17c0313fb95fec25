// Stand-in for the base engine's AllElementsSpaceStrippingRule: the rule that strips whitespace-only
// text in every element.
namespace net.sf.saxon.om
{
	public class AllElementsSpaceStrippingRule : SpaceStrippingRule
	{
		private static readonly AllElementsSpaceStrippingRule THE_INSTANCE = new AllElementsSpaceStrippingRule();

		public static AllElementsSpaceStrippingRule getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
