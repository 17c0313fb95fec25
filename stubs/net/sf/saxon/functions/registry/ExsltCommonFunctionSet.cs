// Stand-in for the base engine's ExsltCommonFunctionSet: the members that the files call or override.
namespace net.sf.saxon.functions.registry
{
	public class ExsltCommonFunctionSet : java.lang.Object
	{
		public static object getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("ExsltCommonFunctionSet.getInstance is not available in the engine stand-in");
		}
	}
}
