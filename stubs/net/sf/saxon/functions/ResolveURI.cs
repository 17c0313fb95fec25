// Stand-in for the base engine's ResolveURI: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class ResolveURI : java.lang.Object
	{
		public static global::java.net.URI makeAbsolute(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ResolveURI.makeAbsolute is not available in the engine stand-in");
		}

		public static string tryToExpand(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ResolveURI.tryToExpand is not available in the engine stand-in");
		}
	}
}
