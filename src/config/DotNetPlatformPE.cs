/*
 * Extends the .NET Saxon platform so that, after the base setup, a ProfessionalConfiguration also
 * gets extension-function binders and a localizer factory. ICU collator and numberer checks, and
 * UCA collator creation, are all passed to ICULibrary.
 */
using System;
using com.weldelia.functions.extfn;
using ikvm.@internal;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.dotnet;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.option.exslt;
using net.sf.saxon.trans;

namespace com.weldelia.config
{
	public class DotNetPlatformPE : net.sf.saxon.dotnet.DotNetPlatform
	{
		public static void __clinit()
		{
		}

		[LineNumberTable(23)]
		public DotNetPlatformPE()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 174, 143, 27
		})]
		public static string getSaxonSaFullyQualifiedClassName()
		{
			// The assembly-qualified type name is built from a fixed prefix, the current product
			// version and a fixed suffix, so it follows whatever Version reports at call time.
			return new StringBuilder().append("com.weldelia.config.EnterpriseConfiguration, saxon9sa, Version=").append(net.sf.saxon.Version.getProductVersion()).append(", Culture=neutral, PublicKeyToken=e1fdd002d5083fe6").toString();
		}

		[LineNumberTable(new byte[]
		{
			159, 186, 103, 107, 113, 112, 112, 112, 112, 112,
			112, 112, 144, 145, 113, 113, 142
		})]
		public override void initialize(Configuration config)
		{
			// The base platform setup runs first, and the professional additions below are applied
			// on top of it.
			base.initialize(config);
			// Any configuration that is not a ProfessionalConfiguration keeps only the base setup:
			// no binders and no localizer factory.
			if (config is ProfessionalConfiguration)
			{
				JavaExtensionLibrary.__clinit();
				JavaExtensionLibrary javaExtensionLibrary = new JavaExtensionLibrary((ProfessionalConfiguration)config);
				// Each call maps one namespace URI to one extension class.
				javaExtensionLibrary.declareJavaClass("http://saxon.sf.net/", ClassLiteral<Extensions>.Value);
				javaExtensionLibrary.declareJavaClass("http://exslt.org/sets", ClassLiteral<Sets>.Value);
				javaExtensionLibrary.declareJavaClass("http://exslt.org/math", ClassLiteral<net.sf.saxon.option.exslt.Math>.Value);
				javaExtensionLibrary.declareJavaClass("http://exslt.org/dates-and-times", ClassLiteral<net.sf.saxon.option.exslt.Date>.Value);
				javaExtensionLibrary.declareJavaClass("http://exslt.org/random", ClassLiteral<net.sf.saxon.option.exslt.Random>.Value);
				javaExtensionLibrary.declareJavaClass("http://expath.org/ns/file", ClassLiteral<EXPathFile>.Value);
				javaExtensionLibrary.declareJavaClass("http://expath.org/ns/binary", ClassLiteral<EXPathBinary>.Value);
				javaExtensionLibrary.declareJavaClass("http://expath.org/ns/archive", ClassLiteral<com.weldelia.functions.extfn.EXPathArchive.Archive>.Value);
				((ProfessionalConfiguration)config).setExtensionBinder("java", javaExtensionLibrary);
				DotNetExtensionLibrary.__clinit();
				// A second binder is built next and registered under the "clitype" scheme,
				// alongside the "java" binder.
				DotNetExtensionLibrary extensionFunctionLibrary = new DotNetExtensionLibrary((ProfessionalConfiguration)config);
				((ProfessionalConfiguration)config).setExtensionBinder("clitype", extensionFunctionLibrary);
				// This runs inside the branch, so only professional configurations get the .NET
				// localizer factory.
				config.setLocalizerFactory(new DotNetLocalizerFactory(config));
			}
		}

		[LineNumberTable(69)]
		public override bool hasICUCollator()
		{
			return ICULibrary.isICUCollatorAvailable();
		}

		[LineNumberTable(76)]
		public override bool hasICUNumberer()
		{
			return ICULibrary.hasNumberer();
		}

		[LineNumberTable(89)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override StringCollator makeUcaCollator(string uri, Configuration config)
		{
			return ICULibrary.makeICUCollator(uri, config);
		}

		[HideFromJava]
		static DotNetPlatformPE()
		{
			// The static constructor starts the base platform's static initialization.
			DotNetPlatform.__clinit();
		}
	}
}
