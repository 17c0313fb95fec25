// Stand-in for the base engine's BooleanExpressionPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class BooleanExpressionPattern : net.sf.saxon.pattern.Pattern
	{
		public BooleanExpressionPattern()
		{
		}

		public BooleanExpressionPattern(object arg0)
		{
		}

		public virtual net.sf.saxon.expr.Expression getExpression()
		{
			throw new net.sf.saxon.trans.XPathException("BooleanExpressionPattern.getExpression is not available in the engine stand-in");
		}
	}
}
