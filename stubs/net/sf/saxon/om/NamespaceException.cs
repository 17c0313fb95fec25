// Stand-in for the base engine's NamespaceException: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class NamespaceException : net.sf.saxon.trans.XPathException
	{
	}
}
