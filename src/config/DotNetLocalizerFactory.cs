/*
 * Picks and caches a Saxon numberer for a language and country pair, using the configuration's
 * defaults for any part left null. getNumberer first checks a per-factory cache keyed on both
 * values. On a miss, it builds an ICU-based numberer when the platform offers one and the
 * configuration grants the feature; otherwise it instantiates a class from a table filled in the
 * constructor. Copies made by copy share that class table but start with an empty cache.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.config
{
	
	
	public class DotNetLocalizerFactory : net.sf.saxon.lib.LocalizerFactory
	{
		/// <summary>
		/// Supplies the default language and country, and answers the licensing check in
		/// getNumberer.
		/// </summary>
		private net.sf.saxon.Configuration config;

		/// <summary>
		/// Maps a lower-case language code to the numberer class to instantiate for it; the
		/// constructor adds nine entries.
		/// </summary>
		[Signature("Ljava/util/HashMap<Ljava/lang/String;Ljava/lang/Class<+Lnet/sf/saxon/lib/Numberer;>;>;"
			)]
		private java.util.HashMap numbererClasses;

		/// <summary>
		/// Cache of numberers already built, keyed by lower-case language, a bar, then lower-case
		/// country, for example "de|ch".
		/// </summary>
		[Signature("Ljava/util/HashMap<Ljava/lang/String;Lnet/sf/saxon/lib/Numberer;>;"
			)]
		private java.util.HashMap numbererInstances;

		[SpecialName]
		private static ikvm.@internal.CallerID callerID;

		[LineNumberTable(new byte[] { 19, 108, 99, 131, 108, 99, 131, 103, 127, 7, 115, 100
			, 163, 118, 202, 109, 112, 99, 102, 134, 139, 102, 153, 169, 145, 143, 163, 115
			, 100, 114, 130, 201, 115, 104, 111, 121, 97, 102, 97 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.lib.Numberer getNumberer(string language, string country
			)
		{
			string defaultLanguage = this.config.getDefaultLanguage();
			if (language == null)
			{
				language = defaultLanguage;
			}
			string defaultCountry = this.config.getDefaultCountry();
			if (country == null)
			{
				country = defaultCountry;
			}
			// Both parts are lower-cased, so "DE" with "CH" and "de" with "ch" share one cache
			// entry.
			string lowerLanguage = java.lang.String.instancehelper_toLowerCase(language);
			java.lang.StringBuilder stringBuilder = new java.lang.StringBuilder().append(lowerLanguage);
			stringBuilder = stringBuilder.append("|");
			stringBuilder = stringBuilder.append(java.lang.String.instancehelper_toLowerCase(
				country));
			string key = stringBuilder.toString();
			net.sf.saxon.lib.Numberer numberer = (net.sf.saxon.lib.Numberer)this.numbererInstances
				.get((object)key);
			if (numberer != null)
			{
				return numberer;
			}
			if (net.sf.saxon.Version.platform.hasICUNumberer() && this.config.isLicensedFeature(8))
			{
				// A language such as "de-AT-x-trad" splits into "de-AT" and the variant "trad",
				// then into subtags "de" and "AT", giving locale de_AT; any subtag count other
				// than two keeps the language alone.
				string[] parts = java.lang.String.instancehelper_split(language, "-x-");
				string[] subtags = java.lang.String.instancehelper_split(parts[0], "-");
				string variant = null;
				if (parts.Length == 2)
				{
					variant = parts[1];
				}
				string languageCode = java.lang.String.instancehelper_toLowerCase(subtags[0]);
				java.util.Locale locale;
				if (subtags.Length == 2)
				{
					locale = new java.util.Locale(languageCode, java.lang.String.instancehelper_toUpperCase
						(subtags[1]));
				}
				else
				{
					locale = new java.util.Locale(languageCode);
				}
				com.weldelia.config.pe.ICUNumbererPE icunumbererPE = com.weldelia.config.pe.ICUNumbererPE
					.getNumberer(locale, variant, this.config);
				// ICU numberers go into the same cache as table-built ones, so a repeat call
				// returns before the feature check.
				this.numbererInstances.put((object)key, (object)icunumbererPE);
				return icunumbererPE;
			}
			// The lookup uses the whole lower-cased language, so a tagged value such as "de-at"
			// finds no entry and goes to the default handling below.
			java.lang.Class numbererClass = (java.lang.Class)this.numbererClasses.get((object)lowerLanguage
				);
			if (numbererClass == null)
			{
				// When the request is already the default pair, null is returned; otherwise the
				// method retries once with the defaults, which itself ends in null if the default
				// language has no class.
				if (java.lang.String.instancehelper_equals(country, (object)defaultCountry)
					&& java.lang.String.instancehelper_equals(language, (object)defaultLanguage))
				{
					return null;
				}
				return this.getNumberer(defaultLanguage, defaultCountry);
			}
			try
			{
				try
				{
					net.sf.saxon.lib.Numberer numberer1 = (net.sf.saxon.lib.Numberer)numbererClass.newInstance
						(getCallerID());
					// The country is set before caching, so the cached instance matches the
					// country in its key.
					numberer1.setCountry(country);
					this.numbererInstances.put((object)key, (object)numberer1);
					return numberer1;
				}
				catch (java.lang.InstantiationException)
				{
				}
			}
			catch (java.lang.IllegalAccessException)
			{
			}
			// Reached only when instantiation throws; this English numberer is neither cached nor
			// given the country.
			return new net.sf.saxon.expr.number.Numberer_en();
		}

		[LineNumberTable(new byte[] { 159, 171, 232, 59, 141, 205, 103, 118, 118, 118, 118
			, 118, 118, 118, 118, 118 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DotNetLocalizerFactory(net.sf.saxon.Configuration config)
			: base()
		{
			this.numbererClasses = new java.util.HashMap(10);
			this.numbererInstances = new java.util.HashMap(10);
			this.config = config;
			// Keys are lower-case language codes, with "frbe" and "nlbe" as entries of their own.
			this.numbererClasses.put((object)"en", (object)ikvm.@internal.ClassLiteral<net.sf.saxon.expr.number.Numberer_en>.Value);
			this.numbererClasses.put((object)"da", (object)ikvm.@internal.ClassLiteral<net.sf.saxon.option.local.Numberer_da>.Value);
			this.numbererClasses.put((object)"de", (object)ikvm.@internal.ClassLiteral<net.sf.saxon.option.local.Numberer_de>.Value);
			this.numbererClasses.put((object)"fr", (object)ikvm.@internal.ClassLiteral<net.sf.saxon.option.local.Numberer_fr>.Value);
			this.numbererClasses.put((object)"frbe", (object)ikvm.@internal.ClassLiteral<net.sf.saxon.option.local.Numberer_frBE>.Value);
			this.numbererClasses.put((object)"it", (object)ikvm.@internal.ClassLiteral<net.sf.saxon.option.local.Numberer_it>.Value);
			this.numbererClasses.put((object)"nl", (object)ikvm.@internal.ClassLiteral<net.sf.saxon.option.local.Numberer_nl>.Value);
			this.numbererClasses.put((object)"nlbe", (object)ikvm.@internal.ClassLiteral<net.sf.saxon.option.local.Numberer_nlBE>.Value);
			this.numbererClasses.put((object)"sv", (object)ikvm.@internal.ClassLiteral<net.sf.saxon.option.local.Numberer_sv>.Value);
		}

		[LineNumberTable(new byte[] { 85, 108, 108 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.lib.LocalizerFactory copy()
		{
			DotNetLocalizerFactory dotNetLocalizerFactory = new DotNetLocalizerFactory(this.
				config);
			// Only the table reference is handed over, so a later put into it is seen by both
			// factories, while the copy keeps its own empty instance cache.
			dotNetLocalizerFactory.numbererClasses = this.numbererClasses;
			return dotNetLocalizerFactory;
		}

		public override void setLanguageProperties(string lang, java.util.Properties properties
			)
		{
		}

		/// <summary>
		/// Created on first use, then reused for every reflective instantiation in getNumberer.
		/// </summary>
		internal static ikvm.@internal.CallerID getCallerID()
		{
			if (DotNetLocalizerFactory.callerID == null)
			{
				DotNetLocalizerFactory.callerID = new DotNetLocalizerFactory.CallerIDImpl();
			}
			return DotNetLocalizerFactory.callerID;
		}

		private sealed class CallerIDImpl : ikvm.@internal.CallerID
		{
			internal CallerIDImpl()
			{
			}
		}
	}
}
