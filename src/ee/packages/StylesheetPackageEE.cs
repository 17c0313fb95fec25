namespace com.weldelia.ee.packages
{

	using AxisInfo = net.sf.saxon.om.AxisInfo;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
	using StylesheetPackage = net.sf.saxon.style.StylesheetPackage;
	using CompilerInfo = net.sf.saxon.trans.CompilerInfo;
	using XPathException = net.sf.saxon.trans.XPathException;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using ComponentBinding = net.sf.saxon.style.ComponentDeclaration;
	using Compilation = net.sf.saxon.style.Compilation;
	using StyleElement = net.sf.saxon.style.StyleElement;
	using XSLPackage = net.sf.saxon.style.XSLPackage;
	using XSLImportSchema = net.sf.saxon.style.XSLImportSchema;
	using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;

	/// <summary>
	/// This class represents a stylesheet package: that is, a collection of XSLT functions, templates,
	/// etc that are available to be used within other XSLT packages.
	/// </summary>

	public class StylesheetPackageEE : StylesheetPackage
	{
		/// <summary>
		/// Create a package for a given XSLPackage element. Used when post-processing an existing compiled
		/// stylesheet to split it into packages.
		/// </summary>
		/// <param name="node"> the Package element </param>
		/// <exception cref="net.sf.saxon.trans.XPathException"> if any error occurs </exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StylesheetPackageEE(XSLPackage node) : base(node)
		{
		}

		/// <param name="xslPackage"> the declaration of the used stylesheet package </param>
		/// <param name="topLevel"> the output list of top-level declarations </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private net.sf.saxon.style.StylesheetPackage spliceUsedPackage(net.sf.saxon.trans.CompilerInfo info, XSLUsePackage xslPackage, java.util.List topLevel)
		{
			// The package is looked up by name and by the version ranges given on the use-package
			// element.
			net.sf.saxon.style.StylesheetPackage usedPackage = info.getPackageLibrary().getPackage(xslPackage.getAttributeValue("", "name"), xslPackage.getPackageVersionRanges());
			if (usedPackage == null) {
				// compileError reports the failure and null tells the caller to skip this package.
				xslPackage.compileError("Package " + xslPackage.getAttributeValue("name") + " was not found", "XTSE3000");
				return null;
			} else {
				xslPackage.setUsedPackage(usedPackage);
				// The use-package element itself becomes a top-level declaration so it is
				// processed with the others.
				ComponentBinding binding = new ComponentBinding(this, xslPackage);
				topLevel.add(binding);
				AxisIterator children = xslPackage.iterateAxis(AxisInfo.CHILD, NodeKindTest.ELEMENT);
				NodeInfo child;
				while ((child = children.next()) != null) {
					// Only element children of xsl:override are registered, so overriding
					// components join the top-level list of this package.
					if (child is XSLOverride) {
						AxisIterator children2 = child.iterateAxis(AxisInfo.CHILD, NodeKindTest.ELEMENT);
						NodeInfo child2;
						while ((child2 = children2.next()) != null) {
							if (child2 is net.sf.saxon.style.StyleElement) {
								binding = new ComponentBinding(this, (net.sf.saxon.style.StyleElement)child2);
								topLevel.add(binding);
							}
						}
					}
				}
				return usedPackage;
			}
		}

		/// <summary>
		/// Perform all operations on this package that require access to other packages,
		/// including linking up rule calls with template rules, overriding components, etc.
		/// This operation is performed after all the packages have been loaded and compiled.
		/// </summary>
		/// <param name="xslpackage">
		/// the declaration of the package </param>
		/// <param name="compilation">
		/// the current compilation </param>
		/// <exception cref="net.sf.saxon.trans.XPathException">
		/// if any error occurs </exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void spliceUsePackages(net.sf.saxon.style.XSLPackage xslpackage, net.sf.saxon.style.Compilation compilation)
		{
			net.sf.saxon.trans.CompilerInfo info = compilation.getCompilerInfo();
			AxisIterator topKids = xslpackage.iterateAxis(AxisInfo.CHILD);
			IList<StylesheetPackage> usedPackages = new List<StylesheetPackage>();
			NodeInfo decl;
			// All use-package children are spliced first and recorded in document order;
			// registering the used packages afterwards keeps failed lookups out.
			while ((decl = topKids.next()) != null) {
				if (decl is XSLUsePackage) {
					net.sf.saxon.style.StylesheetPackage pack = spliceUsedPackage(info, (XSLUsePackage)decl, topLevel);
					if (pack != null) {
						usedPackages.Add(pack);
					}
				}
			}
			foreach (StylesheetPackage usedPackage in usedPackages) {
				addUsedPackage(usedPackage);
			}

			// Includes are spliced after used packages have been added.
			spliceIncludes();
		}

		/// <summary>
		/// Read schema for use by this package, and register its existence with the SchemaIndex
		/// for this package.
		/// </summary>
		/// <exception cref="net.sf.saxon.trans.XPathException">
		/// if errors have been found in the
		/// schema. These will normally have been notified to the ErrorListener, so
		/// no additional action is really required by the caller. But conceivably our
		/// calling code might be set up in a way that doesn't allow a non-fatal error
		/// to be signalled this way, in which case the critiqueStylesheet() method
		/// will return without doing anything. </exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void importSchemata()
		{
			bool found = false;
			// A first pass without the lock finds whether any import-schema exists, so stylesheets
			// without one never lock the configuration.
			for (int i = topLevel.size() - 1; i >= 0; i--) {
				ComponentBinding binding = (ComponentBinding)topLevel.get(i);
				if (binding.getSourceElement() is XSLImportSchema) {
					found = true;
				}
			}
			if (found) {
				// Make sure the schemas are read in in a thread-safe way
				lock (getConfiguration()) {
					// Import-schema declarations are read in reverse declaration order.
					for (int i = topLevel.size() - 1; i >= 0; i--) {
						ComponentBinding binding = (ComponentBinding)topLevel.get(i);
						if (binding.getSourceElement() is XSLImportSchema) {
							((XSLImportSchema)binding.getSourceElement()).readSchema();
						}
					}
					net.sf.saxon.Configuration config = getConfiguration();
					java.util.Iterator namespaces = schemaIndex.iterator();
					// Sealing comes after all schemas are read, so namespaces in the schema index
					// accept no further components.
					while (namespaces.hasNext()) {
						string ns = (string)namespaces.next();
						config.sealNamespace(ns);
					}
				}
			}
		}
	}

}
