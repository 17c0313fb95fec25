/*
 * Combines the XPath 3.1 higher-order registry with the XSLT 3.0 function set, in that order, and
 * registers nothing of its own. The static constructor creates the single instance that
 * getInstance returns.
 */
using net.sf.saxon.functions.registry;


namespace com.weldelia.functions.registry
{
	public class XSLT30HOFunctionSet : BuiltInFunctionSet
	{
		private static XSLT30HOFunctionSet THE_INSTANCE;

		[System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}

		public static XSLT30HOFunctionSet getInstance()
		{
			return THE_INSTANCE;
		}

		private void init()
		{
			importFunctionSet(XPath31HOFunctionSet.getInstance());
			importFunctionSet(XSLT30FunctionSet.getInstance());
		}

		private XSLT30HOFunctionSet()
		{
			init();
		}

		static XSLT30HOFunctionSet()
		{
			BuiltInFunctionSet.__clinit();
			THE_INSTANCE = new XSLT30HOFunctionSet();
		}
	}
}
