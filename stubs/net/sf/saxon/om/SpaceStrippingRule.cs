// Stand-in for the base engine's SpaceStrippingRule: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class SpaceStrippingRule : java.lang.Object
	{
		public virtual net.sf.saxon.@event.Receiver makeStripper(net.sf.saxon.@event.Receiver receiver0)
		{
			return new net.sf.saxon.@event.Stripper(this, receiver0);
		}

		public virtual void export(net.sf.saxon.trace.ExpressionPresenter expressionPresenter0)
		{
		}
	}
}
