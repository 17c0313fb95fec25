// Stand-in for the base engine's NoDynamicContextException: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class NoDynamicContextException : net.sf.saxon.trans.XPathException
	{
	}
}
