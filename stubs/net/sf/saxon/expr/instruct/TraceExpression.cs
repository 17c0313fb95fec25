// Stand-in for the base engine's TraceExpression: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class TraceExpression : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.trace.InstructionInfo getInstructionInfo()
		{
			throw new net.sf.saxon.trans.XPathException("TraceExpression.getInstructionInfo is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getChildExpression()
		{
			throw new net.sf.saxon.trans.XPathException("TraceExpression.getChildExpression is not available in the engine stand-in");
		}
	}
}
