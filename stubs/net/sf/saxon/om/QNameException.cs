// Stand-in for the base engine's QNameException: a lexical QName that is not valid.
namespace net.sf.saxon.om
{
	public class QNameException : net.sf.saxon.trans.XPathException
	{
		public QNameException()
		{
		}

		public QNameException(string message) : base(message)
		{
		}
	}
}
