// Stand-in for ICU's RuleBasedNumberFormat: spells out or ordinalizes numbers by handing on to
// ICU4N's rule-based number formatting for the locale's culture.
namespace com.ibm.icu.text
{
	public class RuleBasedNumberFormat : java.lang.Object
	{
		public const int SPELLOUT = 1;

		public const int ORDINAL = 2;

		private readonly java.util.Locale locale;

		private readonly global::System.Globalization.CultureInfo culture;

		private readonly global::ICU4N.Globalization.NumberPresentation presentation;

		public RuleBasedNumberFormat(java.util.Locale locale, int format)
		{
			this.locale = locale;
			culture = global::System.Globalization.CultureInfo.GetCultureInfo(locale.toLanguageTag());
			presentation = format == ORDINAL ? global::ICU4N.Globalization.NumberPresentation.Ordinal : global::ICU4N.Globalization.NumberPresentation.SpellOut;
		}

		public virtual com.ibm.icu.util.ULocale getLocale(com.ibm.icu.util.ULocale.Type type)
		{
			// The type is ignored and the requested locale comes back; ICU reports the locale
			// whose rules it actually found.
			return com.ibm.icu.util.ULocale.forLocale(locale);
		}

		public virtual string[] getRuleSetNames()
		{
			global::ICU4N.Globalization.UNumberFormatInfo info = global::ICU4N.Globalization.UNumberFormatInfo.GetInstance(culture);
			global::ICU4N.Globalization.NumberFormatRules rules = presentation == global::ICU4N.Globalization.NumberPresentation.Ordinal ? info.Ordinal : info.SpellOut;
			return global::System.Linq.Enumerable.ToArray(rules.RuleSetNames);
		}

		public virtual string format(long number)
		{
			return global::ICU4N.FormatNumberRuleBased.ToString(number, presentation, culture);
		}

		public virtual string format(long number, string ruleSet)
		{
			return global::ICU4N.FormatNumberRuleBased.ToString(number, presentation, ruleSet, culture);
		}

		public virtual string format(double number)
		{
			return global::ICU4N.FormatNumberRuleBased.ToString(number, presentation, culture);
		}

		public virtual string format(double number, string ruleSet)
		{
			return global::ICU4N.FormatNumberRuleBased.ToString(number, presentation, ruleSet, culture);
		}
	}
}
