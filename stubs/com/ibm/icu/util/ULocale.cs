// Stand-in for ICU's com.ibm.icu.util.ULocale: holds an ICU4N UCultureInfo.
namespace com.ibm.icu.util
{
	public sealed class ULocale : java.lang.Object
	{
		public sealed class Type : java.lang.Object
		{
			internal Type()
			{
			}
		}

		public static readonly Type ACTUAL_LOCALE = new Type();
		public static readonly Type VALID_LOCALE = new Type();

		internal readonly global::ICU4N.Globalization.UCultureInfo icu;

		internal ULocale(global::ICU4N.Globalization.UCultureInfo icu)
		{
			this.icu = icu;
		}

		public ULocale(string localeID) : this(new global::ICU4N.Globalization.UCultureInfo(localeID))
		{
		}

		public static ULocale forLocale(java.util.Locale loc)
		{
			return new ULocale(loc.toLanguageTag());
		}

		public string getLanguage()
		{
			return icu.Language;
		}

		public java.util.Locale toLocale()
		{
			return java.util.Locale.forLanguageTag(icu.Name);
		}

		public override bool equals(object obj)
		{
			return obj is ULocale other && icu.Equals(other.icu);
		}

		public override int hashCode()
		{
			return icu.GetHashCode();
		}

		public override string toString()
		{
			return icu.ToString();
		}
	}
}
