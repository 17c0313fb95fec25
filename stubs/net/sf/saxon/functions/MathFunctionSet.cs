// Stand-in for the base engine's MathFunctionSet: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class MathFunctionSet : java.lang.Object
	{
		public static net.sf.saxon.functions.registry.BuiltInFunctionSet getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("MathFunctionSet.getInstance is not available in the engine stand-in");
		}
	}
}
