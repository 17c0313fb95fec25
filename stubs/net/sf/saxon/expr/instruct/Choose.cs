// Stand-in for the base engine's Choose: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Choose : net.sf.saxon.expr.instruct.Instruction
	{
		public Choose()
		{
		}

		private net.sf.saxon.expr.Expression[] conditionArray;

		private net.sf.saxon.expr.Expression[] actions;

		public Choose(net.sf.saxon.expr.Expression[] expressions0, net.sf.saxon.expr.Expression[] expressions1)
		{
			this.conditionArray = expressions0;
			this.actions = expressions1;
		}

		public static net.sf.saxon.expr.OperandRole ACTION_ROLE;

		public virtual net.sf.saxon.expr.Expression getAction(int arg0)
		{
			return actions[arg0];
		}

		public virtual net.sf.saxon.expr.Expression[] getActions()
		{
			return actions;
		}

		public virtual net.sf.saxon.expr.Expression getCondition(int arg0)
		{
			return conditionArray[arg0];
		}

		public virtual net.sf.saxon.expr.Expression[] getConditions()
		{
			return conditionArray;
		}

		/// <summary>
		/// Throws here, while the engine's Choose gives its number of conditions.
		/// </summary>
		public virtual int size()
		{
			throw new net.sf.saxon.trans.XPathException("Choose.size is not available in the engine stand-in");
		}

		public virtual global::java.lang.Iterable conditions()
		{
			throw new net.sf.saxon.trans.XPathException("Choose.conditions is not available in the engine stand-in");
		}
	}
}
