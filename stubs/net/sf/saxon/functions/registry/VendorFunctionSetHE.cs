// Stand-in for the base engine's VendorFunctionSetHE: the engine's own functions in its vendor
// namespace (none are registered in the stand-in).
namespace net.sf.saxon.functions.registry
{
	public class VendorFunctionSetHE : BuiltInFunctionSet
	{
		private static readonly VendorFunctionSetHE THE_INSTANCE = new VendorFunctionSetHE();

		public static VendorFunctionSetHE getInstance()
		{
			return THE_INSTANCE;
		}

		public override string getNamespace()
		{
			return net.sf.saxon.lib.NamespaceConstant.SAXON;
		}

		public override string getConventionalPrefix()
		{
			return "saxon";
		}
	}
}
