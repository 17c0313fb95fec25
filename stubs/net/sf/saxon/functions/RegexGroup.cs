// Stand-in for the base engine's RegexGroup: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class RegexGroup : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("RegexGroup.getArguments is not available in the engine stand-in");
		}
	}
}
