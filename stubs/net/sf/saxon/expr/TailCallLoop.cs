// Stand-in for the base engine's TailCallLoop: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class TailCallLoop : net.sf.saxon.expr.Expression
	{
		public interface TailCallInfo
		{
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("TailCallLoop.getBaseExpression is not available in the engine stand-in");
		}
	}
}
