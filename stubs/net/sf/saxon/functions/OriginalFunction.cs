// Stand-in for the base engine's OriginalFunction: the function item for the original of an overridden function component.
namespace net.sf.saxon.functions
{
	public class OriginalFunction : AbstractFunction
	{
		private net.sf.saxon.expr.Component component;

		public OriginalFunction(net.sf.saxon.expr.Component component)
		{
			this.component = component;
		}

		public virtual net.sf.saxon.expr.Component getComponent()
		{
			return component;
		}
	}
}
