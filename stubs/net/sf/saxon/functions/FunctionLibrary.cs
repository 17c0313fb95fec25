// Stand-in for the base engine's FunctionLibrary: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public interface FunctionLibrary
	{
		bool isAvailable(net.sf.saxon.trans.SymbolicName.F functionName);

		net.sf.saxon.expr.Expression bind(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.Expression[] staticArgs, net.sf.saxon.expr.StaticContext env, java.util.List reasons);

		FunctionLibrary copy();

		net.sf.saxon.om.Function getFunctionItem(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.StaticContext staticContext);

		net.sf.saxon.om.Function getFunctionItem(net.sf.saxon.trans.SymbolicName functionName, net.sf.saxon.expr.StaticContext staticContext)
		{
			return functionName is net.sf.saxon.trans.SymbolicName.F f ? getFunctionItem(f, staticContext) : null;
		}

		public static class __DefaultMethods
		{
			public static void setConfiguration(net.sf.saxon.functions.FunctionLibrary functionLibrary0, net.sf.saxon.Configuration configuration1)
			{
			}
		}

		public static void defaultSetConfiguration(net.sf.saxon.functions.FunctionLibrary functionLibrary0, net.sf.saxon.Configuration configuration1)
		{
		}

		net.sf.saxon.expr.Expression bind(net.sf.saxon.om.StructuredQName structuredQName0, int arg1, net.sf.saxon.expr.Expression[] expressions2, net.sf.saxon.expr.StaticContext staticContext3, net.sf.saxon.expr.Container container4)
		{
			throw new net.sf.saxon.trans.XPathException("FunctionLibrary.bind is not available in the engine stand-in");
		}

		net.sf.saxon.om.FunctionItem getFunctionItem(net.sf.saxon.om.StructuredQName structuredQName0, int arg1, net.sf.saxon.expr.StaticContext staticContext2)
		{
			throw new net.sf.saxon.trans.XPathException("FunctionLibrary.getFunctionItem is not available in the engine stand-in");
		}
	}
}
