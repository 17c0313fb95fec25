// Stand-in for the base engine's PrincipalStylesheetModule: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class PrincipalStylesheetModule : java.lang.Object
	{
		protected internal virtual void checkStreamability(global::net.sf.saxon.expr.instruct.AttributeSet aSet)
		{
		}

		protected internal virtual void importSchemata()
		{
		}

		public virtual void addGlobalVariable(global::net.sf.saxon.expr.instruct.GlobalVariable variable)
		{
			globalVariables.add(variable);
		}

		public virtual global::net.sf.saxon.expr.instruct.GlobalVariable getEquivalentVariable(global::net.sf.saxon.expr.Expression select)
		{
			throw new net.sf.saxon.trans.XPathException("PrincipalStylesheetModule.getEquivalentVariable is not available in the engine stand-in");
		}

		protected internal virtual void spliceUsePackages(global::net.sf.saxon.style.XSLPackage xslpackage, global::net.sf.saxon.style.Compilation compilation)
		{
		}

		public virtual void indexMode(global::net.sf.saxon.style.ComponentDeclaration decl)
		{
		}

		public virtual void adjustExposedVisibility()
		{
		}

		public virtual bool checkAcceptableModeForPackage(global::net.sf.saxon.style.XSLTemplate template, global::net.sf.saxon.trans.Mode mode)
		{
			throw new net.sf.saxon.trans.XPathException("PrincipalStylesheetModule.checkAcceptableModeForPackage is not available in the engine stand-in");
		}

		public PrincipalStylesheetModule()
		{
		}

		public PrincipalStylesheetModule(net.sf.saxon.style.XSLPackage xSLPackage0)
		{
			this.xslPackage = xSLPackage0;
		}

		private net.sf.saxon.style.XSLPackage xslPackage;

		public java.util.List topLevel;

		/// <summary>
		/// Drops every error here; the engine reports it, so compilation fails.
		/// </summary>
		public virtual void compileError(net.sf.saxon.trans.XPathException xPathException0)
		{
		}

		public virtual void declareXQueryFunction(net.sf.saxon.query.XQueryFunction xQueryFunction0)
		{
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("PrincipalStylesheetModule.getConfiguration is not available in the engine stand-in");
		}

		public virtual object getGlobalVariableBinding(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("PrincipalStylesheetModule.getGlobalVariableBinding is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.RuleManager getRuleManager()
		{
			throw new net.sf.saxon.trans.XPathException("PrincipalStylesheetModule.getRuleManager is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.StylesheetPackage getStylesheetPackage()
		{
			throw new net.sf.saxon.trans.XPathException("PrincipalStylesheetModule.getStylesheetPackage is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.TypeAliasManager getTypeAliasManager()
		{
			throw new net.sf.saxon.trans.XPathException("PrincipalStylesheetModule.getTypeAliasManager is not available in the engine stand-in");
		}

		/// <summary>
		/// Splices nothing here, so declarations from xsl:include and xsl:import never reach the
		/// top level.
		/// </summary>
		public virtual void spliceIncludes()
		{
		}

		private readonly global::java.util.HashMap collations = new global::java.util.HashMap();

		public virtual void setCollation(string arg0, net.sf.saxon.lib.StringCollator stringCollator1)
		{
			collations.put(arg0, stringCollator1);
		}

		private readonly global::java.util.ArrayList globalVariables = new global::java.util.ArrayList();

		public virtual void addGlobalVariable(net.sf.saxon.expr.instruct.GlobalVariable globalVariable0, object arg1)
		{
			globalVariables.add(globalVariable0);
		}
	}
}
