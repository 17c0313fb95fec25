// Stand-in for the base engine's ProcInstParser: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class ProcInstParser : java.lang.Object
	{
		public static string getPseudoAttribute(object arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ProcInstParser.getPseudoAttribute is not available in the engine stand-in");
		}
	}
}
