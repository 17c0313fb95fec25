// Stand-in for the base engine's XPath30FunctionSet: the members that the files call or override.
namespace net.sf.saxon.functions.registry
{
	public class XPath30FunctionSet : BuiltInFunctionSet
	{
		private static readonly XPath30FunctionSet THE_INSTANCE = new XPath30FunctionSet();

		public static XPath30FunctionSet getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
