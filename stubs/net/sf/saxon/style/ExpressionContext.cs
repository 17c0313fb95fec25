// Stand-in for the base engine's ExpressionContext: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class ExpressionContext : java.lang.Object, net.sf.saxon.expr.StaticContext
	{
		private net.sf.saxon.style.StyleElement styleElement;

		public ExpressionContext()
		{
		}

		public ExpressionContext(net.sf.saxon.style.StyleElement styleElement0, object arg1)
		{
			this.styleElement = styleElement0;
		}

		/// <summary>
		/// Throws for every name here; the engine's version binds the name to a variable reference.
		/// </summary>
		public virtual net.sf.saxon.expr.Expression bindVariable(net.sf.saxon.om.StructuredQName qName)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.bindVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.StyleElement getStyleElement()
		{
			return styleElement;
		}

		public virtual net.sf.saxon.type.ItemType resolveTypeAlias(net.sf.saxon.om.StructuredQName name)
		{
			// With the StyleElement stub this always throws before any lookup, since
			// getPrincipalStylesheetModule throws; the engine resolves the alias.
			return styleElement.getPrincipalStylesheetModule().getTypeAliasManager().getItemType(name);
		}

		// The static context of an expression in a stylesheet is that of its element.
		public virtual net.sf.saxon.functions.BaseURI getBaseURI()
		{
			return styleElement.getBaseURI();
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return styleElement.getConfiguration();
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			return styleElement.getPackageData();
		}

		public virtual net.sf.saxon.expr.parser.RetainedStaticContext makeRetainedStaticContext()
		{
			return styleElement.makeRetainedStaticContext();
		}

		public virtual string getDefaultElementNamespace()
		{
			return styleElement.getDefaultXPathNamespace();
		}

		public virtual object getSystemId()
		{
			return styleElement.getSystemId();
		}

		public virtual string getURIForPrefix(string prefix)
		{
			return styleElement.getURIForPrefix(prefix, false);
		}

		public virtual net.sf.saxon.expr.parser.Location getContainingLocation()
		{
			return styleElement.allocateLocation();
		}

		public virtual void issueWarning(string message, object location)
		{
			styleElement.compileWarning(message, null);
		}

		public virtual net.sf.saxon.lib.StringCollator getCollation(object name)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.getCollation is not available in the engine stand-in");
		}

		public virtual string getDefaultCollationName()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.getDefaultCollationName is not available in the engine stand-in");
		}

		public virtual string getDefaultFunctionNamespace()
		{
			return net.sf.saxon.lib.NamespaceConstant.FN;
		}

		public virtual net.sf.saxon.functions.FunctionLibrary getFunctionLibrary()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.getFunctionLibrary is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual string getStaticBaseURI()
		{
			return styleElement.getBaseURI() == null ? null : styleElement.getBaseURI().ToString();
		}

		public virtual int getXPathVersion()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.getXPathVersion is not available in the engine stand-in");
		}

		public virtual bool isInBackwardsCompatibleMode()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.isInBackwardsCompatibleMode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.XPathContext makeEarlyEvaluationContext()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.makeEarlyEvaluationContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.DecimalFormatManager getDecimalFormatManager()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.getDecimalFormatManager is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.getExecutable is not available in the engine stand-in");
		}

		public virtual bool isAllowedBuiltInType(net.sf.saxon.type.BuiltInAtomicType type)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionContext.isAllowedBuiltInType is not available in the engine stand-in");
		}
	}
}
