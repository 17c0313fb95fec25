// Stand-in for the base engine's FLWORExpression: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class FLWORExpression : net.sf.saxon.expr.Expression
	{
		public virtual global::java.util.List getClauseList()
		{
			throw new net.sf.saxon.trans.XPathException("FLWORExpression.getClauseList is not available in the engine stand-in");
		}

		public virtual object getReturnClause()
		{
			throw new net.sf.saxon.trans.XPathException("FLWORExpression.getReturnClause is not available in the engine stand-in");
		}
	}
}
