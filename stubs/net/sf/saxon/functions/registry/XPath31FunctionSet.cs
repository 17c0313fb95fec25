// Stand-in for the base engine's XPath31FunctionSet: the standard functions that the layer asks for.
namespace net.sf.saxon.functions.registry
{
	public class XPath31FunctionSet : BuiltInFunctionSet
	{
		private static readonly XPath31FunctionSet THE_INSTANCE = new XPath31FunctionSet();

		// The engine's own functions that the layer asks for by name.
		private XPath31FunctionSet()
		{
			register("data", 1, typeof(net.sf.saxon.functions.Data_1), net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC, STAR, 0, 0)
				.arg(0, net.sf.saxon.type.AnyItemType.getInstance(), STAR, EMPTY);
		}

		public static XPath31FunctionSet getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
