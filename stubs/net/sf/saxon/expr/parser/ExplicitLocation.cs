// Stand-in for the base engine's ExplicitLocation: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class ExplicitLocation : java.lang.Object, Location
	{
		private readonly string systemId;

		private readonly int lineNumber = -1;

		private readonly int columnNumber = -1;

		public ExplicitLocation()
		{
		}

		public ExplicitLocation(net.sf.saxon.pull.PullProvider treeWalker0)
		{
			Location source = treeWalker0.getSourceLocator();
			if (source != null)
			{
				systemId = source.getSystemId();
				lineNumber = source.getLineNumber();
				columnNumber = source.getColumnNumber();
			}
		}

		public ExplicitLocation(string arg0, int arg1, int arg2)
		{
			systemId = arg0;
			lineNumber = arg1;
			columnNumber = arg2;
		}

		public static ExplicitLocation UNKNOWN_LOCATION = new ExplicitLocation(null, -1, -1);

		public static bool isUnknown(net.sf.saxon.expr.parser.Location location0)
		{
			return location0 == null || location0.getSystemId() == null && location0.getLineNumber() == -1;
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual string getPublicId()
		{
			return null;
		}

		public virtual int getLineNumber()
		{
			return lineNumber;
		}

		public virtual int getColumnNumber()
		{
			return columnNumber;
		}

		public virtual Location saveLocation()
		{
			return this;
		}
	}
}
