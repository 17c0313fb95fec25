// Stand-in for the base engine's SequenceInstr: an instruction that returns the value of its one operand.
namespace net.sf.saxon.expr.instruct
{
	public class SequenceInstr : net.sf.saxon.expr.instruct.Instruction
	{
		private readonly net.sf.saxon.expr.Expression baseExpression;

		public SequenceInstr(net.sf.saxon.expr.Expression baseExpression)
		{
			this.baseExpression = baseExpression;
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}
	}
}
