// Stand-in for the base engine's StandardEntityResolver: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class StandardEntityResolver : java.lang.Object
	{
		public static global::org.xml.sax.InputSource fetch(string arg0, net.sf.saxon.Configuration configuration1)
		{
			throw new net.sf.saxon.trans.XPathException("StandardEntityResolver.fetch is not available in the engine stand-in");
		}

		public static global::org.xml.sax.EntityResolver getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("StandardEntityResolver.getInstance is not available in the engine stand-in");
		}
	}
}
