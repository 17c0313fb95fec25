// Stand-in for the base engine's XPath20FunctionSet: the XPath 2.0 function library (the engine's
// own functions are not registered in the stand-in).
namespace net.sf.saxon.functions.registry
{
	public class XPath20FunctionSet : BuiltInFunctionSet
	{
		private static readonly XPath20FunctionSet THE_INSTANCE = new XPath20FunctionSet();

		public static XPath20FunctionSet getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
