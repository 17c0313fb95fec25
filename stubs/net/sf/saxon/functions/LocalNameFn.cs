// Stand-in for the base engine's LocalNameFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class LocalNameFn : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("LocalNameFn.getArguments is not available in the engine stand-in");
		}
	}
}
