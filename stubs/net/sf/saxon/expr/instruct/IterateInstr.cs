// Stand-in for the base engine's IterateInstr: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class IterateInstr : net.sf.saxon.expr.Expression, net.sf.saxon.expr.ContextSwitchingExpression
	{
		public virtual net.sf.saxon.expr.Expression getActionExpression()
		{
			throw new net.sf.saxon.trans.XPathException("IterateInstr.getActionExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getInitiallyExp()
		{
			throw new net.sf.saxon.trans.XPathException("IterateInstr.getInitiallyExp is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getOnCompletion()
		{
			throw new net.sf.saxon.trans.XPathException("IterateInstr.getOnCompletion is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			throw new net.sf.saxon.trans.XPathException("IterateInstr.getSelectExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getInitialExpression()
		{
			throw new net.sf.saxon.trans.XPathException("IterateInstr.getInitialExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getOnCompletionExpression()
		{
			throw new net.sf.saxon.trans.XPathException("IterateInstr.getOnCompletionExpression is not available in the engine stand-in");
		}

		public virtual bool isCompilable()
		{
			throw new net.sf.saxon.trans.XPathException("IterateInstr.isCompilable is not available in the engine stand-in");
		}
	}
}
