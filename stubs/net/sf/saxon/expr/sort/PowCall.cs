// Stand-in for the base engine's PowCall: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class PowCall : net.sf.saxon.lib.ExtensionFunctionCall
	{
		public PowCall()
		{
		}

		public PowCall(net.sf.saxon.lib.ExtensionFunctionDefinition powFn0)
		{
		}
	}
}
