// Stand-in for the base engine's StaticFunctionCall: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class StaticFunctionCall : net.sf.saxon.expr.SystemFunctionCall
	{
		public virtual net.sf.saxon.om.Function getTargetFunction()
		{
			throw new net.sf.saxon.trans.XPathException("StaticFunctionCall.getTargetFunction is not available in the engine stand-in");
		}
	}
}
