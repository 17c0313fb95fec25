/*
 * Returns a Numberer for a language and country, caching one instance per lowercased
 * "language|country" key. Per-language class names come from setLanguageProperties or
 * setLocalizationClass. getNumberer first tries an ICU-based numberer when the platform supports
 * it and licensed feature 8 is enabled. Otherwise it looks up class names for the requested
 * language and then the configured default language, trimming subtags as it goes, and falls back
 * to the English numberer.
 */
using System;
using com.weldelia.config.pe;
using net.sf.saxon;
using net.sf.saxon.expr.number;
using net.sf.saxon.lib;
using net.sf.saxon.trans;
using net.sf.saxon.type;
namespace com.weldelia.config
{
	public class JavaLocalizerFactory:LocalizerFactory
	{
		private Configuration config;
		/// <summary>
		/// Maps a lowercased language tag to the name of the Numberer class to load for it.
		/// </summary>
		private java.util.HashMap numbererClassNames;
		/// <summary>
		/// Cache of built numberers, keyed by the lowercased "language|country" string.
		/// </summary>
		private java.util.HashMap numberers;

		public JavaLocalizerFactory(Configuration config)
		{
			numbererClassNames = new java.util.HashMap(10);
			numberers = new java.util.HashMap(10);
			this.config = config;
		}

		virtual public void  setLocalizationClass(System.String language, System.String className)
		{
			// Lowercased so lookups in getNumberer, which lowercase their key, match whatever case
			// was configured.
			numbererClassNames.put(java.lang.String.instancehelper_toLowerCase(language), className);
		}

		override public LocalizerFactory copy()
		{
			var jlf = new JavaLocalizerFactory(this.config);
			jlf.numbererClassNames = new java.util.HashMap(numbererClassNames);
			// The class-name map is copied, but the cache starts empty, so the copy builds its own
			// instances.
			jlf.numberers = new java.util.HashMap(10);
			return jlf;
		}

		override public void  setLanguageProperties(System.String lang, java.util.Properties properties)
		{
			System.String className = properties.getProperty("class");
			if (className != null)
			{
				setLocalizationClass(lang, className);
			}
		}

		public override Numberer getNumberer(System.String language, System.String country)
		{
			if (language != null)
			{
				// A string that fails validation as a language tag is dropped here and replaced
				// below by the configured default language.
				if (StringConverter.StringToLanguage.INSTANCE.convertString(java.lang.CharSequence.Cast(language)) is ValidationFailure)
				{
					language = null;
				}
			}
			if (language == null)
			{
				language = config.getDefaultLanguage();
			}
			if (country == null)
			{
				country = config.getDefaultCountry();
			}
			System.String key = java.lang.String.instancehelper_toLowerCase(language + "|" + country);
			Numberer numberer = (Numberer) numberers.get(key);
			if (numberer == null)
			{
				if (net.sf.saxon.Version.platform.hasICUNumberer() && config.isLicensedFeature(8))
				{
					// For example, "de-AT-x-foo" splits into "de-AT" with variant "foo", and
					// "de-AT" then gives Locale("de", "AT").
					System.String[] params_Renamed = java.lang.String.instancehelper_split(language, "-x-");
					System.String[] parts = java.lang.String.instancehelper_split(params_Renamed[0], "-");
					System.String variant = (params_Renamed.Length == 2 ? params_Renamed[1] : null);
					System.String lang = java.lang.String.instancehelper_toLowerCase(parts[0]);
					java.util.Locale locale;
					if (parts.Length == 2)
					{
						locale = new java.util.Locale(lang, java.lang.String.instancehelper_toUpperCase(parts[1]));
					}
					else
					{
						locale = new java.util.Locale(lang);
					}
					numberer = ICUNumbererPE.getNumberer(locale, variant, config);
					numberers.put(key, numberer);
				}
				if (numberer == null)
				{
					// Removes the private-use suffix before the class lookup, so "de-at-x-foo"
					// becomes "de-at".
					language = java.lang.String.instancehelper_replaceAll(language, "-x-.+$", "");
					String[] choices = new String[]{language, config.getDefaultLanguage()};
					System.String classname = null;
					
					// Tries the requested language first and the default language second, stopping
					// as soon as a class name is found.
					for (int c = 0; c < 2 && classname == null; c++)
					{
						System.String chosenLanguage = java.lang.String.instancehelper_toLowerCase(choices[c]);
						
						// Drops one trailing subtag per pass, so "de-at-1996" tries "de-at-1996",
						// then "de-at", then "de". A class configured for "en" is found before the
						// built-in English default.
						while (true)
						{
							classname = (System.String) numbererClassNames.get(chosenLanguage);
							
							if (classname != null)
							{
								break;
							}
							
							if ("en".Equals(chosenLanguage))
							{
								classname = "net.sf.saxon.expr.number.Numberer_en";
								break;
							}
							
							int hyphen = java.lang.String.instancehelper_indexOf(chosenLanguage, "-");
							
							if (hyphen < 0)
							{
								break;
							}
							
							chosenLanguage = java.lang.String.instancehelper_substring(chosenLanguage, 0, hyphen);
						}
					}
					
					// if no class was found, try en, end of story
					if (classname == null)
					{
						classname = "net.sf.saxon.expr.number.Numberer_en";
					}
					try
					{
						// construct Numberer instance of designated class
						numberer = (Numberer) config.getInstance(classname, null);
					}
					catch (XPathException)
					{
						// If the configured class cannot be instantiated, the English numberer is
						// used instead.
						numberer = new Numberer_en();
					}
					numberer.setCountry(country);
					numberers.put(key, numberer);
				}
			}
			return numberer;
		}
	}
}
