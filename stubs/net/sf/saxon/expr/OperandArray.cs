// Stand-in for the base engine's OperandArray: the operands of an expression, by position.
namespace net.sf.saxon.expr
{
	public class OperandArray : java.lang.Object
	{
		private readonly Operand[] operands;

		public OperandArray(Operand[] operands)
		{
			this.operands = operands;
		}

		public virtual Operand getOperand(int n)
		{
			return operands[n];
		}
	}
}
