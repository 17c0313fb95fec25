/*
 * Extends the XPath 3.1 higher-order registry with the XQuery Update put function, declared to
 * take exactly one node and one string. The static constructor stores an instance in the public
 * THE_INSTANCE field, which getInstance returns, and every constructor call re-runs init.
 */
using net.sf.saxon.functions.registry;
using net.sf.saxon.type;


namespace com.weldelia.functions.registry
{
	public class XQUpdate10FunctionSet : BuiltInFunctionSet
	{
		public static XQUpdate10FunctionSet THE_INSTANCE;

		[System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}

		public static XQUpdate10FunctionSet getInstance()
		{
			return THE_INSTANCE;
		}

		private void init()
		{
			importFunctionSet(XPath31HOFunctionSet.getInstance());
			register("put", 2, ikvm.@internal.ClassLiteral<net.sf.saxon.functions.Put>.Value, AnyItemType.getInstance(), OPT, 8, LATE)
				.arg(0, net.sf.saxon.pattern.AnyNodeTest.getInstance(), ONE, null)
				.arg(1, BuiltInAtomicType.STRING, ONE, null);
		}

		public XQUpdate10FunctionSet()
		{
			init();
		}

		static XQUpdate10FunctionSet()
		{
			BuiltInFunctionSet.__clinit();
			THE_INSTANCE = new XQUpdate10FunctionSet();
		}
	}
}
