// Stand-in for the base engine's SingletonIntersectExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SingletonIntersectExpression : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SingletonIntersectExpression.getLhsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SingletonIntersectExpression.getRhsExpression is not available in the engine stand-in");
		}
	}
}
