// Stand-in for the base engine's StaticContext: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface StaticContext
	{
		net.sf.saxon.expr.Expression bindVariable(net.sf.saxon.om.StructuredQName structuredQName0);

		public static net.sf.saxon.expr.parser.OptimizerOptions defaultGetOptimizerOptions(net.sf.saxon.expr.StaticContext staticContext0)
		{
			throw new net.sf.saxon.trans.XPathException("StaticContext.defaultGetOptimizerOptions is not available in the engine stand-in");
		}

		net.sf.saxon.functions.BaseURI getBaseURI();

		net.sf.saxon.lib.StringCollator getCollation(object arg0);

		net.sf.saxon.Configuration getConfiguration();

		net.sf.saxon.expr.parser.Location getContainingLocation();

		string getDefaultCollationName();

		string getDefaultElementNamespace();

		string getDefaultFunctionNamespace();

		net.sf.saxon.functions.FunctionLibrary getFunctionLibrary();

		net.sf.saxon.om.NamespaceResolver getNamespaceResolver();

		net.sf.saxon.expr.PackageData getPackageData();

		string getStaticBaseURI();

		string getURIForPrefix(string arg0);

		int getXPathVersion();

		bool isInBackwardsCompatibleMode();

		void issueWarning(string arg0, object arg1);

		net.sf.saxon.expr.XPathContext makeEarlyEvaluationContext();

		net.sf.saxon.expr.parser.RetainedStaticContext makeRetainedStaticContext();

		net.sf.saxon.trans.DecimalFormatManager getDecimalFormatManager();

		net.sf.saxon.expr.instruct.Executable getExecutable();

		object getSystemId();

		bool isAllowedBuiltInType(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0);

		net.sf.saxon.type.ItemType resolveTypeAlias(net.sf.saxon.om.StructuredQName structuredQName0);
	}
}
