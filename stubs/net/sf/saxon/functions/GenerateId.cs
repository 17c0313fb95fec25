// Stand-in for the base engine's GenerateId: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class GenerateId : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("GenerateId.getArguments is not available in the engine stand-in");
		}
	}
}
