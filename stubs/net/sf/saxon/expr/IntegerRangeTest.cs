// Stand-in for the base engine's IntegerRangeTest: the members that the files call or override.
namespace net.sf.saxon.expr
{
	/// <summary>
	/// Every getter throws in this stub; the engine returns the operand expressions.
	/// </summary>
	public class IntegerRangeTest : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getMax()
		{
			throw new net.sf.saxon.trans.XPathException("IntegerRangeTest.getMax is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getMaxValueExpression()
		{
			throw new net.sf.saxon.trans.XPathException("IntegerRangeTest.getMaxValueExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getMin()
		{
			throw new net.sf.saxon.trans.XPathException("IntegerRangeTest.getMin is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getMinValueExpression()
		{
			throw new net.sf.saxon.trans.XPathException("IntegerRangeTest.getMinValueExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getValue()
		{
			throw new net.sf.saxon.trans.XPathException("IntegerRangeTest.getValue is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getValueExpression()
		{
			throw new net.sf.saxon.trans.XPathException("IntegerRangeTest.getValueExpression is not available in the engine stand-in");
		}
	}
}
