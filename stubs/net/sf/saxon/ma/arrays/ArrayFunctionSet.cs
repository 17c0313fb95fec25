// Stand-in for the base engine's ArrayFunctionSet: the members that the files call or override.
namespace net.sf.saxon.ma.arrays
{
	public class ArrayFunctionSet : java.lang.Object
	{
		public static net.sf.saxon.functions.registry.BuiltInFunctionSet getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("ArrayFunctionSet.getInstance is not available in the engine stand-in");
		}
	}
}
