// Stand-in for the base engine's MapFunctionSet: the members that the files call or override.
namespace net.sf.saxon.ma.map
{
	public class MapFunctionSet : java.lang.Object
	{
		public static net.sf.saxon.functions.registry.BuiltInFunctionSet getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("MapFunctionSet.getInstance is not available in the engine stand-in");
		}

		public class MapEntry : java.lang.Object
		{
		}
	}
}
