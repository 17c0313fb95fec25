// Stand-in for the base engine's QueryReader: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class QueryReader : java.lang.Object
	{
		public static string readInputStream(global::java.io.InputStream inputStream0, string arg1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("QueryReader.readInputStream is not available in the engine stand-in");
		}
	}
}
