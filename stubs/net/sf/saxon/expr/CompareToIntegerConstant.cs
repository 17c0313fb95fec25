// Stand-in for the base engine's CompareToIntegerConstant: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CompareToIntegerConstant : net.sf.saxon.expr.Expression
	{
		private int comparisonOperator;

		private net.sf.saxon.expr.Expression operand;

		private long comparand;

		public CompareToIntegerConstant()
		{
		}

		public CompareToIntegerConstant(net.sf.saxon.expr.Expression expression0, int arg1, object arg2)
		{
			this.comparisonOperator = arg1;
			this.operand = expression0;
			this.comparand = arg2 is global::java.lang.Number ? ((global::java.lang.Number)arg2).longValue() : System.Convert.ToInt64(arg2);
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return operand;
		}

		public virtual long getComparand()
		{
			return comparand;
		}

		public virtual int getComparisonOperator()
		{
			return comparisonOperator;
		}

		public virtual net.sf.saxon.expr.Expression getOperand()
		{
			return operand;
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			return operand;
		}
	}
}
