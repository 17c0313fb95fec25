// Stand-in for the Java class library's java.util.Locale, over .NET's CultureInfo names.
namespace java.util
{
	[global::System.Serializable]
	public sealed class Locale : java.lang.Object, java.lang.Cloneable, java.io.Serializable.__Interface
	{
		public static readonly Locale ENGLISH = new Locale("en");
		public static readonly Locale US = new Locale("en", "US");
		public static readonly Locale UK = new Locale("en", "GB");
		public static readonly Locale ROOT = new Locale("");

		private readonly string language;
		private readonly string script = "";
		private readonly string country;
		private readonly string variant;

		public Locale(string language) : this(language, "", "")
		{
		}

		public Locale(string language, string country) : this(language, country, "")
		{
		}

		public Locale(string language, string country, string variant)
		{
			// A null argument becomes empty here; Java throws NullPointerException.
			this.language = (language ?? "").ToLowerInvariant();
			this.country = (country ?? "").ToUpperInvariant();
			this.variant = variant ?? "";
		}

		private Locale(string language, string script, string country, string variant) : this(language, country, variant)
		{
			this.script = script;
		}

		public static Locale getDefault()
		{
			string name = global::System.Globalization.CultureInfo.CurrentCulture.Name;
			return forLanguageTag(name.Length == 0 ? "en-US" : name);
		}

		public static Locale forLanguageTag(string tag)
		{
			// The tag und gives the language und here; Java gives the root locale's empty
			// language.
			string[] parts = tag.Split('-', '_');
			// A subtag of four letters after the language is the script (sr-Latn-RS), not the country.
			int i = parts.Length > 1 && parts[1].Length == 4 && global::System.Linq.Enumerable.All(parts[1], char.IsAsciiLetter) ? 2 : 1;
			return new Locale(parts[0], i == 2 ? parts[1] : "", parts.Length > i ? parts[i] : "", parts.Length > i + 1 ? parts[i + 1] : "");
		}

		public static Locale[] getAvailableLocales()
		{
			return global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(global::System.Globalization.CultureInfo.GetCultures(global::System.Globalization.CultureTypes.AllCultures), c => forLanguageTag(c.Name)));
		}

		public string getLanguage()
		{
			return language;
		}

		public string getCountry()
		{
			return country;
		}

		public string getVariant()
		{
			return variant;
		}

		public string getDisplayName()
		{
			return toCulture().DisplayName;
		}

		public string getDisplayLanguage()
		{
			return toCulture().TwoLetterISOLanguageName == language ? new global::System.Globalization.CultureInfo(language).DisplayName : language;
		}

		public string getDisplayCountry()
		{
			if (country.Length == 0)
			{
				return "";
			}
			try
			{
				return new global::System.Globalization.RegionInfo(country).EnglishName;
			}
			catch (global::System.ArgumentException)
			{
				// .NET takes some region codes (EH, DG, EA, IC) only inside a culture name; Java shows an unknown code as it is.
				global::System.Globalization.CultureInfo culture = global::System.Linq.Enumerable.FirstOrDefault(global::System.Globalization.CultureInfo.GetCultures(global::System.Globalization.CultureTypes.SpecificCultures), c => c.Name.EndsWith("-" + country));
				return culture == null ? country : new global::System.Globalization.RegionInfo(culture.Name).EnglishName;
			}
		}

		public string getDisplayVariant()
		{
			return variant;
		}

		public string toLanguageTag()
		{
			return language.Length == 0 ? "und" : language + (script.Length > 0 ? "-" + script : "") + (country.Length > 0 ? "-" + country : "") + (variant.Length > 0 ? "-" + variant : "");
		}

		// The .NET culture named by this locale, or the invariant culture if .NET does not know it.
		public global::System.Globalization.CultureInfo toCulture()
		{
			try
			{
				return global::System.Globalization.CultureInfo.GetCultureInfo(language + (script.Length > 0 ? "-" + script : "") + (country.Length > 0 ? "-" + country : ""));
			}
			catch (global::System.Globalization.CultureNotFoundException)
			{
				return global::System.Globalization.CultureInfo.InvariantCulture;
			}
		}

		public override bool equals(object obj)
		{
			return obj is Locale l && l.language == language && l.script == script && l.country == country && l.variant == variant;
		}

		public override int hashCode()
		{
			return toString().GetHashCode();
		}

		public override string toString()
		{
			// The script is left out here; Java appends it, as sr_RS_#Latn.
			return language + (country.Length > 0 || variant.Length > 0 ? "_" + country : "") + (variant.Length > 0 ? "_" + variant : "");
		}
	}
}
