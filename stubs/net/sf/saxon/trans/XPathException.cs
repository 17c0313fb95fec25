// Stand-in for the base engine's XPathException: an error with an optional error code.
namespace net.sf.saxon.trans
{
	public class XPathException : javax.xml.transform.TransformerException
	{
		private string errorCode;

		public XPathException(string message) : base(message)
		{
		}

		public XPathException(string message, string errorCode) : base(message)
		{
			this.errorCode = errorCode;
		}

		public XPathException(string message, System.Exception cause) : base(message, cause)
		{
		}

		public XPathException(System.Exception cause) : base(cause)
		{
		}

		public virtual string getErrorCodeLocalPart()
		{
			return errorCode;
		}
	}
}
