// Stand-in for the base engine's StylesheetPackage: the members that the files call or override.
namespace net.sf.saxon.style
{
	/// <summary>
	/// Getters that throw here return the package's state in the engine, so any caller of them
	/// fails with this stub.
	/// </summary>
	public class StylesheetPackage : net.sf.saxon.expr.PackageData
	{
		/// <summary>
		/// Writes nothing to the presenter here; the engine exports the whole package.
		/// </summary>
		public virtual void export(global::net.sf.saxon.trace.ExpressionPresenter presenter)
		{
		}

		private bool fallbackToNonStreaming;

		public virtual void setFallbackToNonStreaming()
		{
			this.fallbackToNonStreaming = true;
		}

		public virtual bool isFallbackToNonStreaming()
		{
			return fallbackToNonStreaming;
		}

		private bool justInTimeCompilation;

		public virtual bool isJustInTimeCompilation()
		{
			return justInTimeCompilation;
		}

		public virtual void setJustInTimeCompilation(bool justInTimeCompilation)
		{
			this.justInTimeCompilation = justInTimeCompilation;
		}

		protected internal virtual void addIxslFunctionLibrary(global::net.sf.saxon.functions.FunctionLibraryList functionLibrary)
		{
		}

		protected internal virtual void spliceUsePackages(global::net.sf.saxon.style.XSLPackage xslpackage, global::net.sf.saxon.style.Compilation compilation)
		{
		}

		protected internal virtual void importSchemata()
		{
		}

		public StylesheetPackage()
		{
		}

		protected internal net.sf.saxon.Configuration config;

		public StylesheetPackage(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}

		public global::java.util.Properties defaultOutputProperties;

		public net.sf.saxon.expr.instruct.GlobalContextRequirement globalContextRequirement;

		public java.util.List hiddenComponents;

		public net.sf.saxon.trans.KeyManager keyManager;

		public java.util.Map namedOutputProperties;

		public global::java.util.Map overriddenComponents;

		public java.util.Set schemaIndex;

		public net.sf.saxon.om.SpaceStrippingRule stripperRules;

		public global::java.util.List topLevel;

		public virtual void addComponentsFromUsedPackage(object arg0, global::java.util.List list1, global::java.util.Set set2)
		{
		}

		private readonly global::java.util.ArrayList usedPackages = new global::java.util.ArrayList();

		public virtual void addUsedPackage(net.sf.saxon.style.StylesheetPackage stylesheetPackage0)
		{
			usedPackages.add(stylesheetPackage0);
		}

		public virtual java.lang.Iterable getCharacterMapIndex()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getCharacterMapIndex is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Component getComponent(net.sf.saxon.trans.SymbolicName symbolicName0)
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getComponent is not available in the engine stand-in");
		}

		public virtual java.util.Map getComponentIndex()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getComponentIndex is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.DecimalFormatManager getDecimalFormatManager()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getDecimalFormatManager is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.Mode getDefaultMode()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getDefaultMode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.functions.FunctionLibraryList getFunctionLibrary()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getFunctionLibrary is not available in the engine stand-in");
		}

		public virtual global::java.util.Properties getNamedOutputProperties(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getNamedOutputProperties is not available in the engine stand-in");
		}

		public virtual string getPackageName()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getPackageName is not available in the engine stand-in");
		}

		public virtual object getPackageVersion()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getPackageVersion is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.RuleManager getRuleManager()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getRuleManager is not available in the engine stand-in");
		}

		public virtual java.lang.Iterable getUsedPackages()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getUsedPackages is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Version getVersion()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.getVersion is not available in the engine stand-in");
		}

		public virtual bool isDeclaredModes()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.isDeclaredModes is not available in the engine stand-in");
		}

		public virtual bool isImplicitPackage()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.isImplicitPackage is not available in the engine stand-in");
		}

		public virtual bool isStripsTypeAnnotations()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetPackage.isStripsTypeAnnotations is not available in the engine stand-in");
		}

		/// <summary>
		/// Splices nothing here, so included modules never reach the package.
		/// </summary>
		public virtual void spliceIncludes()
		{
		}

		private readonly global::java.util.ArrayList components = new global::java.util.ArrayList();

		public virtual void addComponent(object arg0)
		{
			components.add(arg0);
		}

		private readonly java.util.HashSet schemaNamespaces = new java.util.HashSet();

		public virtual java.util.Set getSchemaNamespaces()
		{
			return schemaNamespaces;
		}
	}
}
