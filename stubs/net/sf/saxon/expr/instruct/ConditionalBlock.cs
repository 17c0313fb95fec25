// Stand-in for the base engine's ConditionalBlock: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ConditionalBlock : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getChildExpression(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ConditionalBlock.getChildExpression is not available in the engine stand-in");
		}

		public virtual int size()
		{
			throw new net.sf.saxon.trans.XPathException("ConditionalBlock.size is not available in the engine stand-in");
		}
	}
}
