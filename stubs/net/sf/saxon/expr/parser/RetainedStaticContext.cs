// Stand-in for the base engine's RetainedStaticContext: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class RetainedStaticContext : java.lang.Object
	{
		private object decimalFormatManager;

		public RetainedStaticContext()
		{
		}

		public RetainedStaticContext(object arg0)
		{
			this.decimalFormatManager = arg0;
		}

		public virtual string getDefaultElementNamespace()
		{
			throw new net.sf.saxon.trans.XPathException("RetainedStaticContext.getDefaultElementNamespace is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			throw new net.sf.saxon.trans.XPathException("RetainedStaticContext.getPackageData is not available in the engine stand-in");
		}

		public virtual object getDecimalFormatManager()
		{
			return decimalFormatManager;
		}

		public virtual string getDefaultCollationName()
		{
			throw new net.sf.saxon.trans.XPathException("RetainedStaticContext.getDefaultCollationName is not available in the engine stand-in");
		}

		public virtual string getStaticBaseUriString()
		{
			throw new net.sf.saxon.trans.XPathException("RetainedStaticContext.getStaticBaseUriString is not available in the engine stand-in");
		}

		public virtual bool isBackwardsCompatibility()
		{
			throw new net.sf.saxon.trans.XPathException("RetainedStaticContext.isBackwardsCompatibility is not available in the engine stand-in");
		}
	}
}
