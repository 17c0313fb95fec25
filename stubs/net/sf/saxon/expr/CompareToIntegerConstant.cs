// Stand-in for the base engine's CompareToIntegerConstant: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CompareToIntegerConstant : net.sf.saxon.expr.Expression
	{
		private int comparisonOperator;

		public CompareToIntegerConstant()
		{
		}

		public CompareToIntegerConstant(net.sf.saxon.expr.Expression expression0, int arg1, object arg2)
		{
			this.comparisonOperator = arg1;
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("CompareToIntegerConstant.getBaseExpression is not available in the engine stand-in");
		}

		public virtual long getComparand()
		{
			throw new net.sf.saxon.trans.XPathException("CompareToIntegerConstant.getComparand is not available in the engine stand-in");
		}

		public virtual int getComparisonOperator()
		{
			return comparisonOperator;
		}

		public virtual net.sf.saxon.expr.Expression getOperand()
		{
			throw new net.sf.saxon.trans.XPathException("CompareToIntegerConstant.getOperand is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("CompareToIntegerConstant.getLhsExpression is not available in the engine stand-in");
		}
	}
}
