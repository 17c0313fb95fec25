// Stand-in for ICU's com.ibm.icu.text.Collator: hands on to ICU4N's Collator (by collation keys where reorder codes are set).
namespace com.ibm.icu.text
{
	public class Collator : java.lang.Object, java.util.Comparator
	{
		public const int PRIMARY = 0;
		public const int SECONDARY = 1;
		public const int TERTIARY = 2;
		public const int QUATERNARY = 3;
		public const int IDENTICAL = 15;
		public const int NO_DECOMPOSITION = 16;
		public const int CANONICAL_DECOMPOSITION = 17;

		internal readonly global::ICU4N.Text.Collator icu;

		internal Collator(global::ICU4N.Text.Collator icu)
		{
			this.icu = icu;
		}

		internal static Collator wrap(global::ICU4N.Text.Collator collator)
		{
			return collator is global::ICU4N.Text.RuleBasedCollator rbc ? new RuleBasedCollator(rbc) : new Collator(collator);
		}

		public static Collator getInstance()
		{
			return wrap(global::ICU4N.Text.Collator.GetInstance());
		}

		public static Collator getInstance(java.util.Locale locale)
		{
			return wrap(global::ICU4N.Text.Collator.GetInstance(new global::ICU4N.Globalization.UCultureInfo(locale.toLanguageTag())));
		}

		public static Collator getInstance(com.ibm.icu.util.ULocale locale)
		{
			return wrap(global::ICU4N.Text.Collator.GetInstance(locale.icu));
		}

		public static java.util.Locale[] getAvailableLocales()
		{
			return global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(global::ICU4N.Text.Collator.GetCultures(global::ICU4N.Globalization.UCultureTypes.AllCultures), c => java.util.Locale.forLanguageTag(c.Name)));
		}

		public virtual int compare(string source, string target)
		{
			// ICU4N's fast path for Latin text ignores reordering; its collation keys heed it, as ICU does.
			if (icu.GetReorderCodes().Length > 0)
			{
				return icu.GetCollationKey(source).CompareTo(icu.GetCollationKey(target));
			}
			return icu.Compare(source, target);
		}

		public virtual int compare(object a, object b)
		{
			// Any object is compared by its ToString text here; ICU casts both to CharSequence and
			// throws ClassCastException for other objects.
			return compare(a?.ToString(), b?.ToString());
		}

		public virtual CollationKey getCollationKey(string source)
		{
			return new CollationKey(icu.GetCollationKey(source));
		}

		public virtual int getStrength()
		{
			return (int)icu.Strength;
		}

		public virtual void setStrength(int strength)
		{
			icu.Strength = (global::ICU4N.Text.CollationStrength)strength;
		}

		public virtual void setDecomposition(int decomposition)
		{
			// Any value other than CANONICAL_DECOMPOSITION turns decomposition off; ICU throws
			// IllegalArgumentException for unknown values.
			icu.Decomposition = decomposition == CANONICAL_DECOMPOSITION ? global::ICU4N.Text.NormalizationMode.CanonicalDecomposition : global::ICU4N.Text.NormalizationMode.NoDecomposition;
		}

		public virtual int getMaxVariable()
		{
			return icu.MaxVariable;
		}

		public virtual Collator setMaxVariable(int group)
		{
			icu.MaxVariable = group;
			return this;
		}

		public virtual int getVariableTop()
		{
			return icu.VariableTop;
		}

		public virtual void setReorderCodes(int[] order)
		{
			icu.SetReorderCodes(order);
		}

		public virtual com.ibm.icu.util.VersionInfo getVersion()
		{
			return new com.ibm.icu.util.VersionInfo(icu.GetVersion());
		}

		public virtual com.ibm.icu.util.VersionInfo getUCAVersion()
		{
			return new com.ibm.icu.util.VersionInfo(icu.GetUCAVersion());
		}

		public virtual com.ibm.icu.util.ULocale getLocale(com.ibm.icu.util.ULocale.Type type)
		{
			global::ICU4N.Globalization.UCultureInfo culture = type == com.ibm.icu.util.ULocale.VALID_LOCALE ? icu.ValidCulture : icu.ActualCulture;
			return culture == null ? null : new com.ibm.icu.util.ULocale(culture);
		}

		public override bool equals(object obj)
		{
			return obj is Collator other && icu.Equals(other.icu);
		}

		public override int hashCode()
		{
			return icu.GetHashCode();
		}
	}
}
