// Stand-in for the base engine's TrigonometricCall: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class TrigonometricCall : net.sf.saxon.lib.ExtensionFunctionCall
	{
		public TrigonometricCall()
		{
		}

		public TrigonometricCall(net.sf.saxon.lib.ExtensionFunctionDefinition trigonometricFn0)
		{
		}
	}
}
