// Stand-in for the base engine's StringFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class StringFn : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("StringFn.getArguments is not available in the engine stand-in");
		}
	}
}
