/*
 * Writes a compiled XSLT package as a nested XML export tree and holds two package-level flags,
 * one for falling back to non-streaming and one for just-in-time compilation. The public export
 * checks the license, sets up fresh component and package id maps, and starts the recursive
 * private export. That recursion writes each package element with its attributes, then nested
 * elements for used packages not yet exported, then components, keys, accumulators, output
 * definitions, character maps, strip rules and decimal formats. setFallbackToNonStreaming also
 * switches off streamability on every mode and accumulator.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.accum;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.resource;
using net.sf.saxon.serialize;
using net.sf.saxon.style;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.value;

#pragma warning disable 1591

namespace com.weldelia.ee.trans
{
	public partial class StylesheetPackageEE : StylesheetPackage
	{
		/// <summary>
		/// Passed to isLicensedFeature in the public export; without this feature the export throws
		/// before writing anything.
		/// </summary>
		private const int EnterpriseXsltFeature = 2;

		[LineNumberTable(new byte[] { 159, 173, 233, 60, 103, 199 })]
		public StylesheetPackageEE(Configuration config) : base(config)
		{
			// Both flags start false. setFallbackToNonStreaming and setJustInTimeCompilation are
			// the shown ways to turn them on.
			fallbackToNonStreaming = false;
			justInTimeCompilation = false;
		}

		[LineNumberTable(new byte[]
		{ 159, 116, 66, 108, 103, 103, 108, 115, 102, 117, 112, 112, 112, 112, 114, 100,
			141, 114, 114, 173, 127, 7, 113, 127, 11, 127, 0, 150, 104, 144, 104, 144,
			104, 150, 104, 144, 144, 123, 127, 21, 127, 0, 127, 0, 127, 5, 106, 116,
			142, 98, 107, 140, 103, 127, 10, 106, 138, 98, 127, 5, 106, 138, 98, 108,
			127, 10, 106, 98, 103, 109, 104, 103, 103, 104, 140, 103, 103
		})]
		private void export(ExpressionPresenter @out, bool topLevel)
		{
            // topLevel is true only for the package the public export starts from. Used packages
            // exported recursively get false, so the timestamp, namespace bindings, license
            // attributes and global context requirement appear once, on the outermost package
            // element.
            int fullExport = topLevel ? 1 : 0;
            ExpressionPresenter.ExportOptions options = (ExpressionPresenter.ExportOptions) @out.getOptions();
            java.util.Map componentMap = options.componentMap;
			java.util.Map packageMap = options.packageMap;
			@out.startElement("package");
			// The id must already be in packageMap. The public export registers the top package as
			// 0, and the loop below registers each used package before recursing into it, so this
			// unboxing always finds a value.
			int packageIdentifier = ((java.lang.Integer) packageMap.get(this)).intValue();
			if (fullExport != 0)
			{
				@out.emitAttribute("when", DateTimeValue.now().getStringValue());
				@out.@namespace("fn", "http://www.w3.org/2005/xpath-functions");
				@out.@namespace("xs", "http://www.w3.org/2001/XMLSchema");
				@out.@namespace("vv", "http://saxon.sf.net/generated-variable");
				@out.@namespace("java-type", "http://saxon.sf.net/java-type");

				string dmk = getConfiguration().getLicenseFeature("DMK");
				if (dmk != null)
				{
					@out.emitAttribute("dmk", dmk);
				}

				// An expiration of "never" is left out, so the expiry attribute only appears for a
				// real limit.
				string expiration = getConfiguration().getLicenseFeature("Expiration");
				if (expiration != null && !(expiration.Equals("never")))
				{
					@out.emitAttribute("expiry", expiration);
				}
			}

			@out.emitAttribute("id", Convert.ToString(packageIdentifier));
			@out.emitAttribute("name", getPackageName());
			@out.emitAttribute("version", Convert.ToString(getVersion()));

			// The default mode is written only when it is set and is not the unnamed mode, so a
			// reader that finds no defaultMode attribute can take the unnamed mode.
			if (getDefaultMode() != null && !(getDefaultMode().getStructuredQName().Equals(Mode.UNNAMED_MODE_NAME)))
			{
				@out.emitAttribute("defaultMode", getDefaultMode().getStructuredQName());
			}

			if (isDeclaredModes())
			{
				@out.emitAttribute("declaredModes", "1");
			}

			if (isStripsTypeAnnotations())
			{
				@out.emitAttribute("stripType", "1");
			}

			if (getPackageVersion() != null)
			{
				@out.emitAttribute("packageVersion", getPackageVersion().ToString());
			}

			if (isSchemaAware())
			{
				@out.emitAttribute("schemaAware", "1");
			}

			@out.emitAttribute("saxonVersion", net.sf.saxon.Version.getProductVersion());
			@out.emitAttribute("target", ((ExpressionPresenter.ExportOptions) @out.getOptions()).target);
			@out.emitAttribute("targetVersion", Convert.ToString(((ExpressionPresenter.ExportOptions) @out.getOptions()).targetVersion));
			@out.emitAttribute("relocatable", (!isRelocatable()) ? "false" : "true");
			@out.emitAttribute("implicit", (!isImplicitPackage()) ? "false" : "true");
			// Each used package not yet in packageMap gets the map's current size as its id and is
			// exported as a nested package element, before this package's own components. With the
			// top package at 0, its first new dependency gets 1 and a dependency of that one gets
			// 2. A package reached through two users is written once, and the check also ends the
			// recursion if packages refer to each other.
			java.util.Iterator iter = getUsedPackages().iterator();
			while (iter.hasNext())
			{
				StylesheetPackage used = (StylesheetPackage) iter.next();
				if (packageMap.get(used) == null)
				{
					packageMap.put(used, java.lang.Integer.valueOf(packageMap.size()));
					((StylesheetPackageEE) used).export(@out, false);
				}
			}

			if (fullExport != 0 && globalContextRequirement != null)
			{
				globalContextRequirement.export(@out);
			}

			exportSchemaNamespaces(@out);
			// Components from the index and from the hidden list pass through needToExport.
			// Overridden components are written without that filter, inside their own overridden
			// element.
			iter = getComponentIndex().values().iterator();
			while (iter.hasNext())
			{
				Component c = (Component) iter.next();
				if (needToExport(c))
				{
					c.export(@out, componentMap, packageMap);
				}
			}

			iter = hiddenComponents.iterator();
			while (iter.hasNext())
			{
				Component c = (Component) iter.next();
				if (needToExport(c))
				{
					c.export(@out, componentMap, packageMap);
				}
			}

			@out.startElement("overridden");
			iter = overriddenComponents.values().iterator();
			while (iter.hasNext())
			{
				Component c = (Component) iter.next();
				c.export(@out, componentMap, packageMap);
			}

			@out.endElement();
			// The remaining declarations follow the components in a fixed order: keys,
			// accumulators, output definitions, character maps, strip rules if any, and decimal
			// formats. All of them sit inside the package element closed at the end.
			keyManager.exportKeys(@out, componentMap);
			exportAccumulators(@out, componentMap);
			exportOutputProperties(@out);
			exportCharacterMaps(@out);

			if (stripperRules != null)
			{
				stripperRules.export(@out);
			}

			exportDecimalFormats(@out);
			@out.endElement();
		}

		[LineNumberTable(new byte[] { 160, 83, 127, 1, 108, 108, 103, 98 })]
		private void exportSchemaNamespaces(ExpressionPresenter @out)
		{
			java.util.Iterator iter = schemaIndex.iterator();
			while (iter.hasNext())
			{
				string ns = (string) iter.next();
				@out.startElement("schema");
				@out.emitAttribute("ns", ns);
				@out.endElement();
			}
		}

		[LineNumberTable(new byte[] { 160, 71, 109, 111, 120, 98, 109, 142 })]
		private bool needToExport(Component c)
		{
			// A final component is judged by its base component, recursing until a non-final one
			// is reached. A component whose symbolic name is among the overridden ones is always
			// exported. Otherwise non-public components are always exported, and public ones only
			// when their actor reports itself exportable.
			if ((object) c.getVisibility() == (object) Visibility.FINAL)
			{
				return needToExport(c.getBaseComponent());
			}
			else if (overriddenComponents.containsKey(c.getActor().getSymbolicName()))
			{
				return true;
			}
			else
			{
				return (object) c.getVisibility() != (object) Visibility.PUBLIC || c.getActor().isExportable();
			}
		}

		[Signature("(Lnet/sf/saxon/trace/ExpressionPresenter;Ljava/util/Map<Lnet/sf/saxon/expr/Component;Ljava/lang/Integer;>;)V")]
		[LineNumberTable(new byte[] { 160, 128, 127, 6, 136, 98 })]
		private void exportAccumulators(ExpressionPresenter @out, java.util.Map componentMap)
		{
			java.util.Iterator iter = getAccumulatorRegistry().getAllAccumulators().iterator();
			while (iter.hasNext())
			{
				Accumulator accumulator = (Accumulator) iter.next();
				accumulator.export(@out, componentMap);
			}
		}

		[LineNumberTable(new byte[] { 160, 91, 108, 109, 103, 127, 6, 108, 108, 108, 114, 103, 98 })]
		private void exportOutputProperties(ExpressionPresenter @out)
		{
			@out.startElement("output");
			// The default output properties come first, in an output element without a name. Each
			// named definition follows in its own output element that carries its QName.
			exportOutputDefinition(defaultOutputProperties, @out);
			@out.endElement();
			java.util.Iterator iter = namedOutputProperties.entrySet().iterator();
			while (iter.hasNext())
			{
				java.util.Map.Entry _entry = (java.util.Map.Entry) iter.next();
				StructuredQName name = (StructuredQName) _entry.getKey();
				@out.startElement("output");
				@out.emitAttribute("name", name);
				exportOutputDefinition((java.util.Properties) _entry.getValue(), @out);
				@out.endElement();
			}
		}

		[LineNumberTable(new byte[] { 160, 104, 127, 1, 103, 98 })]
		private void exportCharacterMaps(ExpressionPresenter @out)
		{
			java.util.Iterator iter = getCharacterMapIndex().iterator();
			while (iter.hasNext())
			{
				CharacterMap map = (CharacterMap) iter.next();
				map.export(@out);
			}
		}

		[LineNumberTable(new byte[] { 160, 119, 103, 109, 127, 1, 104, 104, 98 })]
		private void exportDecimalFormats(ExpressionPresenter @out)
		{
			DecimalFormatManager dfm = getDecimalFormatManager();
			// The default decimal format is exported with a null name, which sets it apart from
			// the named formats written after it.
			dfm.getDefaultDecimalFormat().export(null, @out);
			java.util.Iterator iter = dfm.getDecimalFormatNames().iterator();
			while (iter.hasNext())
			{
				StructuredQName name = (StructuredQName) iter.next();
				DecimalSymbols symbols = dfm.getNamedDecimalFormat(name);
				symbols.export(name, @out);
			}
		}

        [LineNumberTable(new byte[] { 160, 110, 127, 1, 108, 118, 118, 103, 98 })]
		private void exportOutputDefinition(java.util.Properties props, ExpressionPresenter @out)
		{
			// Each property becomes one property element with name and value taken from the
			// entry's string forms. An empty Properties object writes nothing inside the output
			// element.
			java.util.Iterator iter = props.entrySet().iterator();
			while (iter.hasNext())
			{
				java.util.Map.Entry e = (java.util.Map.Entry) iter.next();
				@out.startElement("property");
				@out.emitAttribute("name", e.getKey().ToString());
				@out.emitAttribute("value", e.getValue().ToString());
				@out.endElement();
			}
		}

		[LineNumberTable(new byte[] { 159, 177, 127, 6, 103, 98, 113, 127, 6, 103, 98, 103 })]
		public override void setFallbackToNonStreaming()
		{
			// Streamability is cleared on every named mode, the unnamed mode and every accumulator
			// before the flag is set, so isFallbackToNonStreaming returns true only after the
			// modes and accumulators are already non-streamable.
			java.util.Iterator modes = getRuleManager().getAllNamedModes().iterator();
			while (modes.hasNext())
			{
				Mode m = (Mode) modes.next();
				m.setStreamable(false);
			}

			getRuleManager().getUnnamedMode().setStreamable(false);
			java.util.Iterator accumulators = getAccumulatorRegistry().getAllAccumulators().iterator();
			while (accumulators.hasNext())
			{
				Accumulator accumulator = (Accumulator) accumulators.next();
				accumulator.setDeclaredStreamable(false);
			}

			fallbackToNonStreaming = true;
		}

		public override bool isFallbackToNonStreaming()
		{
			return fallbackToNonStreaming;
		}

		public override bool isJustInTimeCompilation()
		{
			return justInTimeCompilation;
		}

		public override void setJustInTimeCompilation(bool justInTimeCompilation)
		{
            this.justInTimeCompilation = justInTimeCompilation;
        }

		[LineNumberTable(new byte[] { 34, 110, 144, 107, 108, 107, 107, 115, 104, 104 })]
		public override void export(ExpressionPresenter presenter)
		{
			// The license check runs before the presenter or its options are touched, so an
			// unlicensed call throws with no output and no changed state.
			if (!config.isLicensedFeature(EnterpriseXsltFeature))
			{
				string err = "Exporting a package requires a Saxon-EE license";
				throw new XPathException(err);
			}

			presenter.setDefaultNamespace("http://ns.weldelia.com/xslt/export");
			ExpressionPresenter.ExportOptions options = (ExpressionPresenter.ExportOptions) presenter.getOptions();
			// Fresh maps are made on each call. componentMap is handed to every component, key and
			// accumulator export. packageMap assigns package ids, and the top package is put in as
			// 0 before the recursive export reads it.
			options.componentMap = new java.util.HashMap();
			options.packageMap = new java.util.HashMap();
			options.packageMap.put(this, java.lang.Integer.valueOf(0));
			export(presenter, true);
			// The presenter is closed once, after the whole tree is written. Nested package
			// exports go through the private overload and never close it.
			presenter.close();
		}

		[LineNumberTable(new byte[] { 49, 108, 108 })]
		protected internal override void addIxslFunctionLibrary(FunctionLibraryList functionLibrary)
		{
			// The IXSL function set instance goes into the list first and a new JS function
			// library after it, so for the same name the first one in the list can take
			// precedence.
			functionLibrary.addFunctionLibrary(com.weldelia.ee.extfn.js.IXSLFunctionSet.getInstance());
			functionLibrary.addFunctionLibrary(new com.weldelia.ee.extfn.js.JSFunctionLibrary());
		}

		private bool fallbackToNonStreaming;
		private bool justInTimeCompilation;
	}
}
