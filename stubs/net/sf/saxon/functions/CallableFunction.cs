// Stand-in for the base engine's CallableFunction: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class CallableFunction : AbstractFunction
	{
		public CallableFunction()
		{
		}

		public CallableFunction(object arg0, net.sf.saxon.expr.Callable callable1, object arg2)
		{
		}
	}
}
