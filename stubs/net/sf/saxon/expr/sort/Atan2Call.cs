// Stand-in for the base engine's Atan2Call: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class Atan2Call : net.sf.saxon.lib.ExtensionFunctionCall
	{
		public Atan2Call()
		{
		}

		public Atan2Call(net.sf.saxon.lib.ExtensionFunctionDefinition atan2Fn0)
		{
		}
	}
}
