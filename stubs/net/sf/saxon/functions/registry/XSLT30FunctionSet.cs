// Stand-in for the base engine's XSLT30FunctionSet: the members that the files call or override.
namespace net.sf.saxon.functions.registry
{
	public class XSLT30FunctionSet : BuiltInFunctionSet
	{
		private static readonly XSLT30FunctionSet THE_INSTANCE = new XSLT30FunctionSet();

		public static XSLT30FunctionSet getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
