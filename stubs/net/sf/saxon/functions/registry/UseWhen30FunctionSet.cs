// Stand-in for the base engine's UseWhen30FunctionSet: the members that the files call or override.
namespace net.sf.saxon.functions.registry
{
	public class UseWhen30FunctionSet : BuiltInFunctionSet
	{
		private static readonly UseWhen30FunctionSet THE_INSTANCE = new UseWhen30FunctionSet();

		public static UseWhen30FunctionSet getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
