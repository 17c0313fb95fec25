// Stand-in for the base engine's QueryModule: the members that the files call or override.
namespace net.sf.saxon.query
{
	/// <summary>
	/// Most members throw XPathException here, where Saxon's QueryModule returns the module's
	/// settings.
	/// </summary>
	public class QueryModule : java.lang.Object, net.sf.saxon.expr.StaticContext
	{
		/// <summary>
		/// Records nothing here; Saxon registers the variable and rejects a duplicate name.
		/// </summary>
		public virtual void declareVariable(object arg0)
		{
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getConfiguration is not available in the engine stand-in");
		}

		public virtual int getConstructionMode()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getConstructionMode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.functions.FunctionLibrary getFunctionLibrary()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getFunctionLibrary is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.query.XQueryFunctionLibrary getGlobalFunctionLibrary()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getGlobalFunctionLibrary is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator getModuleVariables()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getModuleVariables is not available in the engine stand-in");
		}

		public virtual object getModuleNamespace()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getModuleNamespace is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getPackageData is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.query.QueryModule getTopLevelModule()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getTopLevelModule is not available in the engine stand-in");
		}

		public virtual object getUserQueryContext()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getUserQueryContext is not available in the engine stand-in");
		}

		public virtual bool isInheritNamespaces()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.isInheritNamespaces is not available in the engine stand-in");
		}

		public virtual bool isPreserveNamespaces()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.isPreserveNamespaces is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.z.IntSet getFeaturesProhibited()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getFeaturesProhibited is not available in the engine stand-in");
		}

		public virtual int getRevalidationMode()
		{
			return revalidationMode;
		}

		public virtual bool isMainModule()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.isMainModule is not available in the engine stand-in");
		}

		private int revalidationMode;

		public virtual void setRevalidationMode(int arg0)
		{
			this.revalidationMode = arg0;
		}

		public virtual net.sf.saxon.expr.Expression bindVariable(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.bindVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.functions.BaseURI getBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getBaseURI is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.StringCollator getCollation(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getCollation is not available in the engine stand-in");
		}

		public virtual object getContainingLocation()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getContainingLocation is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.DecimalFormatManager getDecimalFormatManager()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getDecimalFormatManager is not available in the engine stand-in");
		}

		public virtual string getDefaultCollationName()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getDefaultCollationName is not available in the engine stand-in");
		}

		public virtual string getDefaultElementNamespace()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getDefaultElementNamespace is not available in the engine stand-in");
		}

		public virtual string getDefaultFunctionNamespace()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getDefaultFunctionNamespace is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getExecutable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual string getStaticBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getStaticBaseURI is not available in the engine stand-in");
		}

		public virtual object getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getSystemId is not available in the engine stand-in");
		}

		public virtual string getURIForPrefix(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getURIForPrefix is not available in the engine stand-in");
		}

		public virtual int getXPathVersion()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.getXPathVersion is not available in the engine stand-in");
		}

		public virtual bool isAllowedBuiltInType(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0)
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.isAllowedBuiltInType is not available in the engine stand-in");
		}

		public virtual bool isInBackwardsCompatibleMode()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.isInBackwardsCompatibleMode is not available in the engine stand-in");
		}

		/// <summary>
		/// Drops the warning here; Saxon reports it.
		/// </summary>
		public virtual void issueWarning(string arg0, object arg1)
		{
		}

		public virtual net.sf.saxon.expr.XPathContext makeEarlyEvaluationContext()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.makeEarlyEvaluationContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RetainedStaticContext makeRetainedStaticContext()
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.makeRetainedStaticContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType resolveTypeAlias(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("QueryModule.resolveTypeAlias is not available in the engine stand-in");
		}

		net.sf.saxon.expr.parser.Location net.sf.saxon.expr.StaticContext.getContainingLocation()
		{
			return (net.sf.saxon.expr.parser.Location)(object)getContainingLocation();
		}
	}
}
