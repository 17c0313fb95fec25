// Stand-in for the base engine's GlobalContextRequirement: what a stylesheet requires of its global
// context item.
namespace net.sf.saxon.expr.instruct
{
	public class GlobalContextRequirement : java.lang.Object
	{
		protected internal virtual void exportAccumulatorUsages(net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		public virtual void export(net.sf.saxon.trace.ExpressionPresenter expressionPresenter0)
		{
		}
	}
}
