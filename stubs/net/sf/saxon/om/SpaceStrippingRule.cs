// Stand-in for the base engine's SpaceStrippingRule: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class SpaceStrippingRule : java.lang.Object
	{
		public virtual net.sf.saxon.@event.Receiver makeStripper(net.sf.saxon.@event.Receiver receiver0)
		{
			throw new net.sf.saxon.trans.XPathException("SpaceStrippingRule.makeStripper is not available in the engine stand-in");
		}

		public virtual void export(net.sf.saxon.trace.ExpressionPresenter expressionPresenter0)
		{
		}
	}
}
