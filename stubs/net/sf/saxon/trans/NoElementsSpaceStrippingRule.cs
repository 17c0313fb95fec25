// Stand-in for the base engine's NoElementsSpaceStrippingRule: the rule that strips no whitespace.
namespace net.sf.saxon.trans
{
	public class NoElementsSpaceStrippingRule : net.sf.saxon.om.SpaceStrippingRule
	{
		private static readonly NoElementsSpaceStrippingRule THE_INSTANCE = new NoElementsSpaceStrippingRule();

		public static net.sf.saxon.om.SpaceStrippingRule getInstance()
		{
			return THE_INSTANCE;
		}

		public override net.sf.saxon.@event.Receiver makeStripper(net.sf.saxon.@event.Receiver receiver0)
		{
			return receiver0;
		}
	}
}
