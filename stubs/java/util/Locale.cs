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
			this.language = (language ?? "").ToLowerInvariant();
			this.country = (country ?? "").ToUpperInvariant();
			this.variant = variant ?? "";
		}

		public static Locale getDefault()
		{
			string name = global::System.Globalization.CultureInfo.CurrentCulture.Name;
			return forLanguageTag(name.Length == 0 ? "en-US" : name);
		}

		public static Locale forLanguageTag(string tag)
		{
			string[] parts = tag.Split('-', '_');
			return new Locale(parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : "");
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
			return country.Length == 0 ? "" : new global::System.Globalization.RegionInfo(country).EnglishName;
		}

		public string getDisplayVariant()
		{
			return variant;
		}

		public string toLanguageTag()
		{
			return language.Length == 0 ? "und" : language + (country.Length > 0 ? "-" + country : "") + (variant.Length > 0 ? "-" + variant : "");
		}

		// The .NET culture named by this locale, or the invariant culture if .NET does not know it.
		public global::System.Globalization.CultureInfo toCulture()
		{
			try
			{
				return global::System.Globalization.CultureInfo.GetCultureInfo(language + (country.Length > 0 ? "-" + country : ""));
			}
			catch (global::System.Globalization.CultureNotFoundException)
			{
				return global::System.Globalization.CultureInfo.InvariantCulture;
			}
		}

		public override bool equals(object obj)
		{
			return obj is Locale l && l.language == language && l.country == country && l.variant == variant;
		}

		public override int hashCode()
		{
			return toString().GetHashCode();
		}

		public override string toString()
		{
			return language + (country.Length > 0 || variant.Length > 0 ? "_" + country : "") + (variant.Length > 0 ? "_" + variant : "");
		}
	}
}
