// Stand-in for the base engine's XPathStaticContext: the members that the files call or override.
namespace net.sf.saxon.sxpath
{
	public class XPathStaticContext : java.lang.Object, net.sf.saxon.expr.StaticContext
	{
		public XPathStaticContext()
		{
		}

		private net.sf.saxon.expr.parser.Location containingLocation;

		public XPathStaticContext(object xSDFieldOrSelector0, object arg1)
		{
			this.containingLocation = xSDFieldOrSelector0 as net.sf.saxon.expr.parser.Location;
		}

		public virtual net.sf.saxon.functions.BaseURI getBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getBaseURI is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getConfiguration is not available in the engine stand-in");
		}

		public virtual string getDefaultElementNamespace()
		{
			// Null until set here; Saxon's static contexts start with the empty string, meaning no
			// namespace.
			return defaultElementNamespace;
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual string getStaticBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getStaticBaseURI is not available in the engine stand-in");
		}

		private string defaultElementNamespace;

		public virtual void setDefaultElementNamespace(string arg0)
		{
			this.defaultElementNamespace = arg0;
		}

		public virtual net.sf.saxon.expr.Expression bindVariable(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.bindVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.StringCollator getCollation(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getCollation is not available in the engine stand-in");
		}

		public virtual object getContainingLocation()
		{
			return containingLocation ?? net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION;
		}

		public virtual net.sf.saxon.trans.DecimalFormatManager getDecimalFormatManager()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getDecimalFormatManager is not available in the engine stand-in");
		}

		public virtual string getDefaultCollationName()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getDefaultCollationName is not available in the engine stand-in");
		}

		public virtual string getDefaultFunctionNamespace()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getDefaultFunctionNamespace is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getExecutable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.functions.FunctionLibrary getFunctionLibrary()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getFunctionLibrary is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getPackageData is not available in the engine stand-in");
		}

		public virtual object getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getSystemId is not available in the engine stand-in");
		}

		public virtual string getURIForPrefix(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getURIForPrefix is not available in the engine stand-in");
		}

		public virtual int getXPathVersion()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.getXPathVersion is not available in the engine stand-in");
		}

		public virtual bool isAllowedBuiltInType(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.isAllowedBuiltInType is not available in the engine stand-in");
		}

		public virtual bool isInBackwardsCompatibleMode()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.isInBackwardsCompatibleMode is not available in the engine stand-in");
		}

		/// <summary>
		/// Warnings are dropped here, whereas Saxon's static contexts pass them to the configured
		/// error reporting.
		/// </summary>
		public virtual void issueWarning(string arg0, object arg1)
		{
		}

		public virtual net.sf.saxon.expr.XPathContext makeEarlyEvaluationContext()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.makeEarlyEvaluationContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RetainedStaticContext makeRetainedStaticContext()
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.makeRetainedStaticContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType resolveTypeAlias(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathStaticContext.resolveTypeAlias is not available in the engine stand-in");
		}

		net.sf.saxon.expr.parser.Location net.sf.saxon.expr.StaticContext.getContainingLocation()
		{
			return (net.sf.saxon.expr.parser.Location)(object)getContainingLocation();
		}
	}
}
