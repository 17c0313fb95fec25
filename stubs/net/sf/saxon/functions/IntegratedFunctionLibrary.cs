// Stand-in for the base engine's IntegratedFunctionLibrary: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class IntegratedFunctionLibrary : java.lang.Object
	{
		public virtual net.sf.saxon.functions.FunctionLibrary copy()
		{
			throw new net.sf.saxon.trans.XPathException("IntegratedFunctionLibrary.copy is not available in the engine stand-in");
		}

		public virtual void registerFunction(net.sf.saxon.lib.ExtensionFunctionDefinition function)
		{
		}
	}
}
