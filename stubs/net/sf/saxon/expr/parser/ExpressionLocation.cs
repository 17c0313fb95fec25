// Stand-in for the base engine's ExpressionLocation: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class ExpressionLocation : java.lang.Object
	{
		public ExpressionLocation()
		{
		}

		public ExpressionLocation(string arg0, int arg1, int arg2)
		{
			this.systemId = arg0;
			this.lineNumber = arg1;
			this.columnNumber = arg2;
		}

		public ExpressionLocation(object arg0, int arg1)
		{
			this.locationProvider = arg0;
			this.locationId = arg1;
		}

		private int columnNumber;

		private object locationProvider;

		private int locationId;

		public static global::javax.xml.transform.SourceLocator getSourceLocator(long arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionLocation.getSourceLocator is not available in the engine stand-in");
		}

		private int lineNumber;

		public virtual void setLineNumber(int arg0)
		{
			this.lineNumber = arg0;
		}

		private string systemId;

		public virtual void setSystemId(string arg0)
		{
			this.systemId = arg0;
		}
	}
}
