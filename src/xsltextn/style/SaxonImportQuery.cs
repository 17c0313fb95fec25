/*
 * Imports an XQuery library module into the stylesheet during indexing. index reads the namespace
 * and optional href attributes, then looks for a query library registered under that namespace. If
 * none matches and href is given, it compiles a small importing query instead. The module's global
 * variables, with private ones kept private, and its public functions in the module namespace are
 * then registered with the principal stylesheet module and its package. No runtime expression is
 * produced.
 */
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.style;
using net.sf.saxon.trans;

namespace com.weldelia.xsltextn.style
{
	public class SaxonImportQuery : StyleElement
	{
		private string href;

		private string moduleURI;

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		protected internal override void prepareAttributes()
		{
			// index calls prepareAttributes itself, so once either field is set this guard stops
			// the attributes from being parsed again.
			if (href != null || moduleURI != null)
			{
				return;
			}
			AttributeCollection attributeList = getAttributeList();
			int i = 0;
			checked
			{
				while (i < attributeList.getLength())
				{
					string qName = attributeList.getQName(i);
					string value;
					CharSequence charSequence;
					if (String.instancehelper_equals(qName, "href"))
					{
						value = attributeList.getValue(i);
						charSequence = CharSequence.Cast(value);
						this.href = net.sf.saxon.value.Whitespace.trim(charSequence);
					}
					else if (String.instancehelper_equals(qName, "namespace"))
					{
						value = attributeList.getValue(i);
						charSequence = CharSequence.Cast(value);
						this.moduleURI = net.sf.saxon.value.Whitespace.trim(charSequence);
					}
					else
					{
						checkUnknownAttribute(attributeList.getNodeName(i));
					}
					i++;
				}
				if (moduleURI == null)
				{
					reportAbsence("namespace");
				}
			}
		}

		/// <summary>
		/// Returns the first registered library whose module namespace equals uri exactly. It
		/// returns null when none matches or when the compiler has no library collection.
		/// </summary>
		private QueryLibrary getQueryLibrary(string uri)
		{
			CompilerInfo compilerInfo = getCompilation().getCompilerInfo();
			Collection queryLibraries = compilerInfo.getQueryLibraries();
			if (queryLibraries != null)
			{
				Iterator iterator = queryLibraries.iterator();
				while (iterator.hasNext())
				{
					QueryLibrary queryLibrary = (QueryLibrary)iterator.next();
					if (String.instancehelper_equals(queryLibrary.getModuleNamespace(), uri))
					{
						return queryLibrary;
					}
				}
			}
			return null;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		private QueryModule loadModule()
		{
			StaticQueryContext staticQueryContext = getConfiguration().newStaticQueryContext();
			staticQueryContext.setBaseURI(getBaseURI());
			staticQueryContext.setErrorListener(getCompilation().getCompilerInfo().getErrorListener());
			// With namespace "urn:x" and href "lib.xq", this builds: import module namespace m =
			// "urn:x" at "lib.xq"; (). The query body is empty, and the query is compiled only to
			// obtain the main module from which index reads declarations.
			string query = new StringBuilder().append("import module namespace m = \"").append(moduleURI).append("\" at \"").append(href).append("\"; ()").toString();
			XQueryExpression xQueryExpression = staticQueryContext.compileQuery(query);
			return xQueryExpression.getMainModule();
		}

		public SaxonImportQuery()
		{
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void index(ComponentDeclaration decl, PrincipalStylesheetModule top)
		{
			prepareAttributes();
			if (moduleURI == null)
			{
				return;
			}
			try
			{
				net.sf.saxon.style.PrincipalStylesheetModule principalStylesheetModule = getPrincipalStylesheetModule();
				// A registered library takes precedence, and href is used only when no library has
				// this namespace.
				net.sf.saxon.query.QueryModule queryModule = getQueryLibrary(moduleURI);
				if (queryModule == null)
				{
					if (href != null)
					{
						queryModule = loadModule();
					}
					else
					{
						compileError(new StringBuilder().append("Cannot locate query module for namespace ").append(moduleURI).toString(), "XQST0059");
					}
				}
				if (queryModule != null)
				{
					Iterator iterator = queryModule.getPackageData().getGlobalVariableList().iterator();
					while (iterator.hasNext())
					{
						net.sf.saxon.expr.instruct.GlobalVariable globalVariable = (net.sf.saxon.expr.instruct.GlobalVariable)iterator.next();
						// A public variable whose name is already bound in the principal module is
						// a duplicate error. A private variable is added even when its name is
						// already bound.
						if (!globalVariable.isPrivate() && principalStylesheetModule.getGlobalVariableBinding(globalVariable.getVariableQName()) != null)
						{
							throw new net.sf.saxon.trans.XPathException(new StringBuilder().append("Duplicate global variable declaration ").append(globalVariable.getVariableQName().getDisplayName()).toString(), "XQST0049");
						}
						principalStylesheetModule.addGlobalVariable(globalVariable, globalVariable.isPrivate() ? net.sf.saxon.trans.Visibility.PRIVATE : net.sf.saxon.trans.Visibility.PUBLIC);
					}
					iterator = queryModule.getGlobalFunctionLibrary().getFunctionDefinitions();
					while (iterator.hasNext())
					{
						net.sf.saxon.query.XQueryFunction xQueryFunction = (net.sf.saxon.query.XQueryFunction)iterator.next();
						// Only non-private functions whose names are in the module namespace are
						// exported, and any other function in the global library is skipped.
						if (xQueryFunction.getFunctionName().hasURI(moduleURI) && !xQueryFunction.isPrivate())
						{
							principalStylesheetModule.declareXQueryFunction(xQueryFunction);
							net.sf.saxon.expr.instruct.UserFunction userFunction = xQueryFunction.getUserFunction();
							net.sf.saxon.style.StylesheetPackage stylesheetPackage = principalStylesheetModule.getStylesheetPackage();
							net.sf.saxon.expr.Component component = userFunction.makeDeclaringComponent(net.sf.saxon.trans.Visibility.PUBLIC, stylesheetPackage);
							if (userFunction.getPackageData() == null)
							{
								userFunction.setPackageData(stylesheetPackage);
							}
							stylesheetPackage.getComponentIndex().put(xQueryFunction.getIdentificationKey(), component);
						}
					}
				}
			}
			catch (net.sf.saxon.trans.XPathException ex)
			{
				// Any XPathException from lookup, loading or registration becomes a compile error
				// on this element. Registrations made before the failure stay in place.
				compileError(ex);
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void validate(ComponentDeclaration decl)
		{
			checkEmpty();
			// The element is allowed only at the top level, and XTSE0010 is the error code
			// otherwise.
			checkTopLevel("XTSE0010", false);
			getConfiguration().checkLicensedFeature(8, "saxon:import-query", getPackageData().getLocalLicenseId());
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			return null;
		}
	}
}
