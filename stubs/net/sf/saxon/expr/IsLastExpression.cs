// Stand-in for the base engine's IsLastExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class IsLastExpression : net.sf.saxon.expr.Expression
	{
		public virtual bool getCondition()
		{
			throw new net.sf.saxon.trans.XPathException("IsLastExpression.getCondition is not available in the engine stand-in");
		}
	}
}
