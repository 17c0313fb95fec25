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

		// the failures went to the listener one by one: there is no report to give back
		public virtual net.sf.saxon.om.Sequence endReporting()
		{
			return null;
		}

		public virtual void reportInvalidity(net.sf.saxon.lib.Invalidity failure)
		{
			net.sf.saxon.type.ValidationFailure validationFailure = failure as net.sf.saxon.type.ValidationFailure;
			errorListener.error(validationFailure != null ? validationFailure.makeException() : new net.sf.saxon.type.ValidationException(failure.getMessage()));
		}

		public virtual void startReporting(string arg0)
		{
		}
	}
}
