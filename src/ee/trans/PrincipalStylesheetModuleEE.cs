/*
 * Extends the principal stylesheet module with streamability checks for attribute sets, a
 * schema-import phase run under a lock, and an index that finds an existing global variable with
 * the same initializer expression. addGlobalVariable feeds the index and getEquivalentVariable
 * reads it, so only variables registered through addGlobalVariable can be found.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream;
using Streamability = com.weldelia.ee.stream.Streamability;
using com.weldelia.xsltextn.style;
using java.io;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.style;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;
namespace com.weldelia.ee.trans
{
	public class PrincipalStylesheetModuleEE : PrincipalStylesheetModule
	{
		/// <summary>
		/// Maps a select expression to the reusable global variable that owns it; lookups rely on
		/// the expression's equals and hashCode, and a later variable with an equal initializer
		/// replaces the earlier entry.
		/// </summary>
		private java.util.Map indexOfVariablesByInitializer;

		public PrincipalStylesheetModuleEE(XSLPackage node) : base(node)
		{
			indexOfVariablesByInitializer = new java.util.HashMap();
		}

		protected internal override void checkStreamability(AttributeSet aSet)
		{
			java.util.ArrayList streamingFailures = new java.util.ArrayList();
			Expression body = aSet.getBody();
			if (body != null)
			{
				// The body is analysed as if the context item could be of any type.
				ContextItemStaticInfoEE cInfo = (ContextItemStaticInfoEE)getConfiguration().makeContextItemStaticInfo(AnyItemType.getInstance(), true);
				cInfo.setContainer(aSet);
				PostureAndSweep psw = Streamability.getStreamability(body, cInfo, streamingFailures);
				// Anything other than a grounded posture fails; the message lists each streaming
				// failure on its own indented line and is reported with code XTSE3430 at the
				// attribute set.
				if (psw.getPosture() != Posture.GROUNDED)
				{
					string err = new java.lang.StringBuilder().append("Attribute set ").append(aSet.getObjectName().getDisplayName()).append(" is declared streamable but is not actually streamable. ").toString();
					java.util.Iterator suppressed = streamingFailures.iterator();
					while (suppressed.hasNext())
					{
						string failure = (string)suppressed.next();
						err = new java.lang.StringBuilder().append(err).append("\n    ").append(failure).toString();
					}
					XPathException reason = new XPathException(err, "XTSE3430");
					reason.setLocator(aSet);
					compileError(reason);
				}
			}
		}

		private static bool isVariableReusable(GlobalVariable var)
		{
			Expression select = var.getSelectExpression();
			// Reusable only with a select expression, when not assignable, not a parameter, and
			// when the select expression's dependencies do not include bit 2048.
			return select != null && !var.isAssignable() && !(var is GlobalParam) && (select.getDependencies() & 2048) == 0;
		}

		protected internal override void importSchemata()
		{
			bool containsSchemaImports = false;
			int topLevelCount = topLevel.size();
			// This first pass only detects schema imports and type aliases so that the configuration
			// lock is taken only when there is something to read or index.
			for (int t = topLevelCount - 1; t >= 0; t--)
			{
				ComponentDeclaration decl = (ComponentDeclaration)topLevel.get(t);
				if (decl.getSourceElement() is XSLImportSchema || decl.getSourceElement() is SaxonTypeAlias)
				{
					containsSchemaImports = true;
				}
			}
			if (containsSchemaImports)
			{
				Configuration config = getConfiguration();
				// Schemas are read and type aliases indexed while holding the configuration's
				// lock, walking the declarations from last to first; the package's schema
				// namespaces are sealed only after all of them are processed.
				lock (config)
				{
					int decl;
					for (decl = topLevel.size() - 1; decl >= 0; decl--)
					{
						ComponentDeclaration node = (ComponentDeclaration)topLevel.get(decl);
						if (node.getSourceElement() is XSLImportSchema)
						{
							((XSLImportSchema)node.getSourceElement()).readSchema();
						}
						if (node.getSourceElement() is SaxonTypeAlias)
						{
							((SaxonTypeAlias)node.getSourceElement()).indexTypeAlias(node, this);
						}
					}
					Configuration config2 = getConfiguration();
					java.util.Iterator ns = getStylesheetPackage().getSchemaNamespaces().iterator();
					while (ns.hasNext())
					{
						string str = (string)ns.next();
						config2.sealNamespace(str);
					}
				}
			}
		}

		public override void addGlobalVariable(GlobalVariable variable)
		{
			base.addGlobalVariable(variable);
			if (isVariableReusable(variable))
			{
				indexOfVariablesByInitializer.put(variable.getSelectExpression(), variable);
			}
		}

		public override GlobalVariable getEquivalentVariable(Expression select)
		{
			return (GlobalVariable)indexOfVariablesByInitializer.get(select);
		}
	}
}
