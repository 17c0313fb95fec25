// Stand-in for the base engine's EmptyTextNodeRemover: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class EmptyTextNodeRemover : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("EmptyTextNodeRemover.getBaseExpression is not available in the engine stand-in");
		}

		public net.sf.saxon.expr.Expression BaseExpression;
	}
}
