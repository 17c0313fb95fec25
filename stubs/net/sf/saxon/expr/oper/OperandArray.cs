// Stand-in for the base engine's OperandArray: the operands of an expression, by position.
namespace net.sf.saxon.expr.oper
{
	public class OperandArray : java.lang.Object, global::java.lang.Iterable
	{
		private readonly net.sf.saxon.expr.Operand[] operands;

		public OperandArray(net.sf.saxon.expr.Operand[] operands)
		{
			this.operands = operands;
		}

		public virtual global::java.util.Iterator iterator()
		{
			return global::java.util.Arrays.asList(operands).iterator();
		}

		public virtual int getNumberOfOperands()
		{
			return operands.Length;
		}

		public virtual net.sf.saxon.expr.Operand getOperand(int n)
		{
			return operands[n];
		}

		public virtual net.sf.saxon.expr.Operand[] copy()
		{
			return (net.sf.saxon.expr.Operand[])operands.Clone();
		}
	}
}
