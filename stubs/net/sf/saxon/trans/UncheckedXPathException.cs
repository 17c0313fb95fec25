// Stand-in for the base engine's UncheckedXPathException: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class UncheckedXPathException : java.lang.RuntimeException
	{
		private net.sf.saxon.trans.XPathException xPathException;

		public UncheckedXPathException()
		{
		}

		public UncheckedXPathException(net.sf.saxon.trans.XPathException xPathException0)
		{
			this.xPathException = xPathException0;
		}

		public virtual net.sf.saxon.trans.XPathException getXPathException()
		{
			return xPathException;
		}
	}
}
