// Stand-in for the base engine's BooleanExpressionPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class BooleanExpressionPattern : net.sf.saxon.pattern.Pattern
	{
		public BooleanExpressionPattern()
		{
		}

		private net.sf.saxon.expr.Expression expression;

		public BooleanExpressionPattern(object arg0)
		{
			this.expression = arg0 as net.sf.saxon.expr.Expression;
		}

		public virtual net.sf.saxon.expr.Expression getExpression()
		{
			return expression;
		}
	}
}
