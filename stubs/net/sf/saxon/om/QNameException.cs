// Stand-in for the base engine's QNameException: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class QNameException : net.sf.saxon.trans.XPathException
	{
	}
}
