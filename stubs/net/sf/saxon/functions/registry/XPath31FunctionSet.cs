// Stand-in for the base engine's XPath31FunctionSet: the members that the files call or override.
namespace net.sf.saxon.functions.registry
{
	public class XPath31FunctionSet : BuiltInFunctionSet
	{
		private static readonly XPath31FunctionSet THE_INSTANCE = new XPath31FunctionSet();

		public static XPath31FunctionSet getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
