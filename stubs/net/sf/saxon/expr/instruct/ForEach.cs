// Stand-in for the base engine's ForEach: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ForEach : net.sf.saxon.expr.instruct.Instruction, net.sf.saxon.expr.ContextSwitchingExpression
	{
		public ForEach()
		{
		}

		public ForEach(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1, bool arg2, net.sf.saxon.expr.Expression expression3)
		{
			this.select = expression0;
			this.action = expression1;
			this.containsTailCall = arg2;
			this.threads = expression3;
		}

		public bool containsTailCall;

		public ForEach(object arg0, object arg1)
		{
			this.select = arg0 as net.sf.saxon.expr.Expression;
			this.action = arg1 as net.sf.saxon.expr.Expression;
		}

		public net.sf.saxon.expr.Expression action;

		public net.sf.saxon.expr.Expression select;

		public net.sf.saxon.expr.Expression threads;

		protected internal virtual void explainThreads(net.sf.saxon.trace.ExpressionPresenter output)
		{
		}

		public virtual net.sf.saxon.expr.Expression getActionExpression()
		{
			return action;
		}

		public virtual net.sf.saxon.expr.Expression getControlledExpression()
		{
			return action;
		}

		public virtual net.sf.saxon.expr.Expression getControllingExpression()
		{
			return select;
		}

		public override global::com.weldelia.ee.bytecode.ExpressionCompiler getExpressionCompiler()
		{
			return null;
		}

		public virtual net.sf.saxon.expr.Expression getNumberOfThreadsExpression()
		{
			return threads;
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			return select;
		}
	}
}
