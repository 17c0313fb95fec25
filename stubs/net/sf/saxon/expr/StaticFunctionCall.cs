// Stand-in for the base engine's StaticFunctionCall: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class StaticFunctionCall : net.sf.saxon.expr.SystemFunctionCall
	{
		public virtual net.sf.saxon.om.Function getTargetFunction()
		{
			return base.getTargetFunction();
		}
	}
}
