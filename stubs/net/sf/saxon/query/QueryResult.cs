// Stand-in for the base engine's QueryResult: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class QueryResult : java.lang.Object
	{
		public static void serialize(net.sf.saxon.om.NodeInfo nodeInfo0, global::javax.xml.transform.Result result1, global::java.util.Properties properties2)
		{
		}

		public static net.sf.saxon.om.NodeInfo wrap(object arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("QueryResult.wrap is not available in the engine stand-in");
		}
	}
}
