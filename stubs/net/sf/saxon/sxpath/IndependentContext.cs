// Stand-in for the base engine's IndependentContext: the members that the files call or override.
namespace net.sf.saxon.sxpath
{
	public class IndependentContext : net.sf.saxon.sxpath.XPathStaticContext, net.sf.saxon.expr.StaticContext
	{
		public IndependentContext()
		{
		}

		private net.sf.saxon.Configuration config;

		public IndependentContext(object arg0)
		{
			this.config = arg0 as net.sf.saxon.Configuration;
		}

		public IndependentContext(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public java.util.Map variables;

		/// <summary>
		/// Declares nothing here; the engine adds the prefix binding, so later prefix lookups would
		/// find it.
		/// </summary>
		public virtual void declareNamespace(string arg0, string arg1)
		{
		}

		public virtual net.sf.saxon.sxpath.XPathVariable declareVariable(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("IndependentContext.declareVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.sxpath.XPathVariable declareVariable(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("IndependentContext.declareVariable is not available in the engine stand-in");
		}

		public override net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		public override net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			return executable;
		}

		public override net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			return namespaceResolver as net.sf.saxon.om.NamespaceResolver;
		}

		public override string getStaticBaseURI()
		{
			return baseURI;
		}

		public override string getDefaultCollationName()
		{
			return config == null ? net.sf.saxon.lib.NamespaceConstant.CODEPOINT_COLLATION_URI : config.getDefaultCollationName();
		}

		private net.sf.saxon.expr.PackageData packageData;

		public override net.sf.saxon.expr.PackageData getPackageData()
		{
			if (packageData == null)
			{
				packageData = new net.sf.saxon.expr.PackageData(config);
			}
			return packageData;
		}

		public override net.sf.saxon.expr.parser.RetainedStaticContext makeRetainedStaticContext()
		{
			return new net.sf.saxon.expr.parser.RetainedStaticContext(this);
		}

		public virtual net.sf.saxon.expr.instruct.SlotManager getStackFrameMap()
		{
			throw new net.sf.saxon.trans.XPathException("IndependentContext.getStackFrameMap is not available in the engine stand-in");
		}

		public virtual void issueWarning(string message, net.sf.saxon.expr.parser.Location location)
		{
		}

		private bool allowUndeclaredVariables;

		/// <summary>
		/// Stored but never read here; in the engine it lets undeclared variables be declared on
		/// first reference.
		/// </summary>
		public virtual void setAllowUndeclaredVariables(bool arg0)
		{
			this.allowUndeclaredVariables = arg0;
		}

		private bool backwardsCompatibilityMode;

		public virtual void setBackwardsCompatibilityMode(bool arg0)
		{
			this.backwardsCompatibilityMode = arg0;
		}

		private string baseURI;

		public virtual void setBaseURI(string arg0)
		{
			this.baseURI = arg0;
		}

		private object decimalFormatManager;

		public virtual void setDecimalFormatManager(object arg0)
		{
			this.decimalFormatManager = arg0;
		}

		private net.sf.saxon.expr.instruct.Executable executable;

		public virtual void setExecutable(net.sf.saxon.expr.instruct.Executable executable0)
		{
			this.executable = executable0;
		}

		private object functionLibrary;

		public virtual void setFunctionLibrary(object functionLibraryList0)
		{
			this.functionLibrary = functionLibraryList0;
		}

		private object namespaceResolver;

		public virtual void setNamespaceResolver(object arg0)
		{
			this.namespaceResolver = arg0;
		}

		private net.sf.saxon.om.NodeInfo namespaces;

		public virtual void setNamespaces(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			this.namespaces = nodeInfo0;
		}

		private bool schemaAware;

		public virtual void setSchemaAware(bool arg0)
		{
			this.schemaAware = arg0;
		}

		private int xPathLanguageLevel;

		public virtual void setXPathLanguageLevel(int arg0)
		{
			this.xPathLanguageLevel = arg0;
		}

		net.sf.saxon.expr.parser.Location net.sf.saxon.expr.StaticContext.getContainingLocation()
		{
			return (net.sf.saxon.expr.parser.Location)(object)getContainingLocation();
		}
	}
}
