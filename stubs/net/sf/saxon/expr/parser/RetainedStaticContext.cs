// Stand-in for the base engine's RetainedStaticContext: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class RetainedStaticContext : java.lang.Object
	{
		private object decimalFormatManager;

		private net.sf.saxon.expr.PackageData packageData;

		private string staticBaseUri;

		private string defaultCollationName;

		public RetainedStaticContext()
		{
		}

		// From a configuration (a package of its own, its default collation) or from a static
		// context (its package, base URI and default collation).
		public RetainedStaticContext(object arg0)
		{
			if (arg0 is net.sf.saxon.Configuration config)
			{
				this.packageData = new net.sf.saxon.expr.PackageData(config);
				this.defaultCollationName = config.getDefaultCollationName();
			}
			else if (arg0 is net.sf.saxon.expr.StaticContext sc)
			{
				this.packageData = sc.getPackageData();
				this.staticBaseUri = sc.getStaticBaseURI();
				this.defaultCollationName = sc.getDefaultCollationName();
			}
		}

		public virtual string getDefaultElementNamespace()
		{
			throw new net.sf.saxon.trans.XPathException("RetainedStaticContext.getDefaultElementNamespace is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			return packageData;
		}

		public virtual object getDecimalFormatManager()
		{
			return decimalFormatManager;
		}

		public virtual string getDefaultCollationName()
		{
			return defaultCollationName;
		}

		public virtual string getStaticBaseUriString()
		{
			return staticBaseUri;
		}

		public virtual bool isBackwardsCompatibility()
		{
			throw new net.sf.saxon.trans.XPathException("RetainedStaticContext.isBackwardsCompatibility is not available in the engine stand-in");
		}
	}
}
