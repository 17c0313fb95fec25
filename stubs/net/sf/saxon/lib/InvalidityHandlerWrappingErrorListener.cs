// Stand-in for the base engine's InvalidityHandlerWrappingErrorListener: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class InvalidityHandlerWrappingErrorListener : java.lang.Object, net.sf.saxon.lib.InvalidityHandler
	{
		public InvalidityHandlerWrappingErrorListener()
		{
		}

		private global::javax.xml.transform.ErrorListener errorListener;

		public InvalidityHandlerWrappingErrorListener(object arg0)
		{
			this.errorListener = arg0 as global::javax.xml.transform.ErrorListener;
		}

		public virtual global::javax.xml.transform.ErrorListener getErrorListener()
		{
			return errorListener;
		}

		public virtual net.sf.saxon.om.Sequence endReporting()
		{
			throw new net.sf.saxon.trans.XPathException("InvalidityHandlerWrappingErrorListener.endReporting is not available in the engine stand-in");
		}

		public virtual void reportInvalidity(net.sf.saxon.lib.Invalidity failure)
		{
		}

		public virtual void startReporting(string arg0)
		{
		}
	}
}
