// Stand-in for the base engine's Comment: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Comment : net.sf.saxon.expr.Expression
	{
		public virtual bool isXSLT()
		{
			throw new net.sf.saxon.trans.XPathException("Comment.isXSLT is not available in the engine stand-in");
		}
	}
}
