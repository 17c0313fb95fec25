using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.ee.packages
{



using Expression = net.sf.saxon.expr.Expression;
using instruct = net.sf.saxon.expr.instruct;

	using Component = net.sf.saxon.expr.Component;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using AttributeSet = net.sf.saxon.expr.instruct.AttributeSet;
	using FingerprintedQName = net.sf.saxon.om.FingerprintedQName;
	using NamePool = net.sf.saxon.om.NamePool;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
   using XSLPackage = net.sf.saxon.style.XSLPackage; 
using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;
using NodeImpl = net.sf.saxon.tree.linked.NodeImpl;
using Configuration = net.sf.saxon.Configuration;
using PrincipalStylesheetModule = net.sf.saxon.style.PrincipalStylesheetModule;
using Compilation = net.sf.saxon.style.Compilation;
using ComponentDeclaration = net.sf.saxon.style.ComponentDeclaration;
using StyleElement = net.sf.saxon.style.StyleElement;
using StylesheetComponent = net.sf.saxon.style.StylesheetComponent;
using StylesheetPackage = net.sf.saxon.style.StylesheetPackage;
using SymbolicName = net.sf.saxon.trans.SymbolicName;
using ComponentTest = net.sf.saxon.trans.ComponentTest;
using CompilerInfo = net.sf.saxon.trans.CompilerInfo;
using Mode = net.sf.saxon.trans.Mode;
using XPathException = net.sf.saxon.trans.XPathException;
using AnyItemType = net.sf.saxon.type.AnyItemType;
using ItemType = net.sf.saxon.type.ItemType;
using NameTest = net.sf.saxon.pattern.NameTest;
using XSLImportSchema = net.sf.saxon.style.XSLImportSchema;
using XSLMode = com.weldelia.xslt3.style.XSLMode;
using XSLTemplate = net.sf.saxon.style.XSLTemplate;
using XSLFunction = net.sf.saxon.style.XSLFunction;
using Posture = com.weldelia.ee.stream.Posture;
using PostureAndSweep = com.weldelia.ee.stream.PostureAndSweep;
using ElementImpl = net.sf.saxon.tree.linked.ElementImpl;


	/// <summary>
	/// The term "principal stylesheet module" is now obsolete; the class is retained, however, and represents a stylesheet package
	/// whose import graph contains no packages using static linkage.
	/// </summary>
	public class PrincipalStylesheetModuleEE : PrincipalStylesheetModule
	{
		/// <summary>
		/// Create the principal stylesheet module
		/// </summary>
		/// <param name="node"> The XSLStylesheet or XSLPackage node at which to start </param>
		/// <exception cref="net.sf.saxon.trans.XPathException"> if errors occur </exception>
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {159, 176, 105})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PrincipalStylesheetModuleEE(XSLPackage node) : base(node)
		{

		}

		/// <summary>
		/// Splice packages referenced using <code>xsl:use-package</code> into the
		/// main stylesheet module.
		/// </summary>
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {159, 187, 103, 168, 166, 106, 104, 109, 246, 69, 104, 104, 106, 104, 109, 117, 194, 104, 106, 104, 109, 111, 226, 72, 168})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void spliceUsePackages(XSLPackage xslpackage, Compilation compilation)
		{
			CompilerInfo info = compilation.getCompilerInfo();

			AxisIterator kids = xslpackage.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD);

			// We first scan the used packages for overrides and apply them.

			java.util.Set leafDeclarations = new java.util.HashSet();
			NodeInfo top;
			while ((top = kids.next()) != null)
			{
				// findUsedPackage must run before gatherNamedOverrides and before the later
				// passes, which read getUsedPackage.
				if (top is XSLUsePackage)
				{
					((XSLUsePackage) top).findUsedPackage(info);
					((XSLUsePackage) top).gatherNamedOverrides(info, this, topLevel, leafDeclarations);
				}
			}

            // We then scan the used packages again, this time including the non-overridden components.

			kids = xslpackage.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD);
			StylesheetPackage pack = getStylesheetPackage();
			while ((top = kids.next()) != null)
			{
				if (top is XSLUsePackage)
				{
				    java.util.List acceptors = ((XSLUsePackage) top).getAcceptors();
					pack.addComponentsFromUsedPackage(((XSLUsePackage) top).getUsedPackage(), acceptors, leafDeclarations);
				}
			}

			// We scan used packages a third time, this time to re-export declarations made available in the top
			// package

			kids = xslpackage.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD);
			while ((top = kids.next()) != null)
			{
				if (top is XSLUsePackage)
				{
				    java.util.List acceptors = ((XSLUsePackage) top).getAcceptors();
					((XSLUsePackage) top).gatherRuleOverrides(this, acceptors, leafDeclarations);
				}
			}

			spliceIncludes();
		}

		/// <summary>
		/// When using a schema-aware processor, check any imported schemas </summary>
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {47, 98, 114, 114, 109, 226, 61, 230, 70, 102, 109, 116, 116, 110, 241, 61, 232, 71, 104, 127, 10, 105, 98, 143})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void importSchemata()
		{
			int foundImports = 0;
			for (int t = topLevel.size() - 1; t >= 0; t--)
			{
			    ComponentDeclaration decl = (ComponentDeclaration) topLevel.get(t);
				if (decl.getSourceElement() is XSLImportSchema)
				{
					foundImports = 1;
				}
			}
			if (foundImports > 0)
			{
				// Reading schemas and sealing namespaces happen under the configuration's lock, so
				// the two steps run as one unit against other compilations that share the
				// configuration.
				lock (getConfiguration())
				{
					// NOTE: parsing an imported schema does not have any effect on the current static context. (Though
					// in XSLT, if an import lacks a schemaLocation, there can be no cached schemas...)
					for (int t = topLevel.size() - 1; t >= 0; t--)
					{
					    ComponentDeclaration decl = (ComponentDeclaration) topLevel.get(t);
						if (decl.getSourceElement() is XSLImportSchema)
						{
							((XSLImportSchema) decl.getSourceElement()).readSchema();
						}
					}
					Configuration config = getConfiguration();
					// Namespaces are sealed only after all imported schemas have been read.
					foreach (string ns in getStylesheetPackage().getSchemaNamespaces())
					{
						config.sealNamespace(ns);
					}
				}
			}
		}

		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {81, 102, 103, 102, 114, 106, 112, 159, 17, 127, 0, 127, 5, 98, 110, 104, 170})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void checkStreamability(AttributeSet aSet)
		{
			java.util.List streamabilityViolations = new java.util.ArrayList();
			Expression content = aSet.getBody();
			if (content != null)
			{
				// The attribute set body is analysed with any item type as the context, and every
				// violation is collected in the list.
				ContextItemStaticInfo info = new ContextItemStaticInfo(AnyItemType.getInstance(), true, false);
				PostureAndSweep pas = content.getStreamability(false, info, streamabilityViolations);
				// Any posture other than GROUNDED is reported as XTSE3430, and each collected
				// violation goes on its own line of the message.
				if (pas.getPosture() != Posture.GROUNDED)
				{
					string msg = "Attribute set " + aSet.getObjectName().getDisplayName() + " is declared streamable but is not actually streamable. ";
					foreach (string s in streamabilityViolations)
					{
						msg += "\n    " + s;
					}
					XPathException e = new XPathException(msg, "XTSE3430");
					e.setLocator(aSet);
					compileError(e);
				}
			}
		}

		/// <summary>
		/// Check that each <code>xsl:mode</code> declaration does not conflict with any mode training the same expanded
		/// name that is declared in a used package.
		/// </summary>
		/// <param name="decl"> the declaration of the mode </param>
		/// <exception cref="net.sf.saxon.trans.XPathException"> if an error occurs in indexing the declaration.
		/// For example, duplicate template rules </exception>
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {106, 108, 103, 99, 129, 108, 134, 115, 118, 159, 12, 30, 231, 70})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void indexMode(ComponentDeclaration decl)
		{
			// A mode whose name is held by the rule manager but declared by another package is
			// reported as XTSE3050.
			XSLMode nd = (XSLMode) decl.getSourceElement();
			StructuredQName modeName = nd.getObjectName();
			if (modeName == null)
			{
				// the unnamed mode can't come from a library package.
				return;
			}
			SymbolicName modeNameS = new SymbolicName(174, modeName);

			if (modeNameS != null)
			{
				// obtainMode is called with false, and a null result means no such mode exists
				// yet.
				Mode mode = getStylesheetPackage().getRuleManager().obtainMode(modeName, false);
				if (mode != null && mode.getDeclaringComponent().getDeclaringPackage() != getStylesheetPackage())
				{
					nd.compileError("Mode " + modeNameS.getComponentName().getDisplayName() + " conflicts with a public mode declared in package " + mode.getDeclaringComponent().getDeclaringPackage().getPackageName(), "XTSE3050");
				}
			}
		}

		/// <summary>
		/// Adjust the visibility of components that are exported using expose declarations.
		/// </summary>
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 66, 102, 127, 1, 109, 146, 98, 104, 161, 108, 127, 8, 105, 105, 223, 24, 138, 105, 156, 147, 98, 104, 121, 99, 105, 165, 159, 5, 99, 127, 0, 105, 115, 103, 111, 99, 130, 98, 189, 127, 3, 127, 6, 121, 111, 99, 130, 98, 101, 135, 127, 3, 127, 6, 112, 111, 98, 130, 98, 229, 69, 101})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void adjustExposedVisibility()
		{
		    java.util.List exposes = new java.util.ArrayList();
		    java.util.Iterator it;
		    ComponentDeclaration decl;
			for (it = topLevel.iterator(); it.hasNext(); )
			{
				decl = (ComponentDeclaration) it.next();
				if (decl.getSourceElement() is XSLExpose)
				{
					// Each expose is inserted at the front, so the list holds the declarations in
					// reverse order and the last declaration is checked first.
					exposes.add(0, (XSLExpose) decl.getSourceElement());
				}
			}
			if (exposes.isEmpty())
			{
				// With no expose declarations, visibilities stay as they are.
				return; // no substantive exposes statements were found
			}
			NamePool pool = getConfiguration().getNamePool();
			for (it = topLevel.iterator(); it.hasNext(); )
			{
				decl = (ComponentDeclaration) it.next();
				StyleElement node = decl.getSourceElement();
				int kind = node.getFingerprint();
				// Only these declaration kinds are adjusted, and templates only when they have a
				// name.
				if (kind == 206 || kind == 136 || kind == 158 || kind == 174 || (kind == 200 && ((XSLTemplate) node).getTemplateName() != null))
				{
					Component c;
					if (kind == 174)
					{
						c = getRuleManager().obtainMode(node.getObjectName(), false).getDeclaringComponent();
					}
					else
					{
						c = ((StylesheetComponent) node).getCompiledProcedure().getDeclaringComponent();
					}
					ComponentTest test = new ComponentTest(node.getFingerprint(), new NameTest(net.sf.saxon.type.Type.ELEMENT, new FingerprintedQName(node.getObjectName(), pool), pool), -1);
					ComponentTest test2 = null;
					// Functions are also matched by a test that carries their arity, besides the
					// test without arity (-1).
					if (kind == 158)
					{
						test2 = new ComponentTest(kind, new NameTest(net.sf.saxon.type.Type.ELEMENT, new FingerprintedQName(node.getObjectName(), pool), pool), ((XSLFunction) node).getNumberOfArguments());
                    }
				    int found = 0;
					foreach (XSLExpose expose in exposes)
					{
						java.util.Set explicitTests = expose.getExplicitComponentTests();
						if (explicitTests.contains(test) || (test2 != null && explicitTests.contains(test2)))
						{
							c.setVisibility(expose.getVisibility(), false);
							found = 1;
							break;
						}
					}
					// The visibility attribute is read with an empty namespace URI.
					if (found == 0 && ((ElementImpl) node).getAttributeValue("", "visibility") == null)
					{
						foreach (XSLExpose expose in exposes)
						{
							foreach (ComponentTest t in expose.getWildcardComponentTests())
							{
								if (t.isPartialWildcard() && t.matches(c.getCode()))
								{
									c.setVisibility(expose.getVisibility(), false);
									found = 1;
									break;
								}
							}
							if (found != 0)
							{
								break;
							}
						}
						if (found == 0)
						{
							for (int j = 0; j < exposes.size(); j++)
							{
								XSLExpose expose = (XSLExpose) exposes.get(j);
								foreach (ComponentTest t in expose.getWildcardComponentTests())
								{
									if (t.matches(c.getCode()))
									{
										c.setVisibility(expose.getVisibility(), false);
										found = 1;
										break;
									}
								}
								if (found != 0)
								{
									break;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Check that a mode named in an xsl:template is in the same package as the template, or in a package that
		/// the package containing the template overrides.
		/// </summary>
		/// <param name="template"> the template rule </param>
		/// <param name="mode"> the mode (this should not be the <code>#unnamed</code> mode).
		/// </param>
		/// <returns> false if the mode is not in a visible package </returns>
		/// <exception cref="net.sf.saxon.trans.XPathException"> if compile time validation fails </exception>
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 150, 103, 104, 130, 108, 103, 103, 98, 104, 132, 104, 105, 100, 111, 162, 99, 176, 162})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool checkAcceptableModeForPackage(net.sf.saxon.style.XSLTemplate template, Mode mode)
		{
			StylesheetPackage thisPackage = template.getPackageData();
			// A mode with no declaring component always passes.
			if (mode.getDeclaringComponent() == null)
			{
				// mode declared by an extension instruction
				return true;
			}
			StylesheetPackage modePackage = mode.getDeclaringComponent().getDeclaringPackage();
			// A template may use a mode from another package only when it sits in xsl:override
			// directly under the xsl:use-package of that very package.
			if (thisPackage != modePackage)
			{
				NodeImpl parent = template.getParent();
				bool fail = false;
				if (!(parent is XSLOverride))
				{
					fail = true;
				}
				else
				{
					NodeInfo x = ((NodeInfo)parent).getParent();
					if (!(x is XSLUsePackage))
					{
						fail = true;
					}
					else if (((XSLUsePackage) x).getUsedPackage() != modePackage)
					{
						fail = true;
					}
				}
				if (fail)
				{
					// The error is reported with code XTSE3050, and false is returned.
					template.compileError("A template rule cannot be added to a mode declared in a used package unless " + "the xsl:template declaration appears within an xsl:override child of the appropriate xsl:use-package element", "XTSE3050");
					return false;
				}
			}
			return true;
		}
	}

}
