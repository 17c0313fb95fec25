// Stand-in for the Java class library's java.text.Collator; getInstance hands on to .NET's culture
// comparison (ICU on these machines).
namespace java.text
{
	public abstract class Collator : java.lang.Object, java.util.Comparator, java.lang.Cloneable
	{
		public const int PRIMARY = 0;
		public const int SECONDARY = 1;
		public const int TERTIARY = 2;
		public const int IDENTICAL = 3;
		public const int NO_DECOMPOSITION = 0;
		public const int CANONICAL_DECOMPOSITION = 1;
		public const int FULL_DECOMPOSITION = 2;

		private int strength = TERTIARY;
		private int decomposition = NO_DECOMPOSITION;

		protected Collator()
		{
		}

		public static Collator getInstance()
		{
			return getInstance(java.util.Locale.getDefault());
		}

		public static Collator getInstance(java.util.Locale locale)
		{
			return new CultureCollator(locale.toCulture().CompareInfo);
		}

		public static java.util.Locale[] getAvailableLocales()
		{
			return java.util.Locale.getAvailableLocales();
		}

		public abstract int compare(string source, string target);

		public abstract CollationKey getCollationKey(string source);

		public virtual int compare(object a, object b)
		{
			return compare((string)a, (string)b);
		}

		public virtual bool equals(string source, string target)
		{
			return compare(source, target) == 0;
		}

		public virtual int getStrength()
		{
			return strength;
		}

		public virtual void setStrength(int newStrength)
		{
			strength = newStrength;
		}

		public virtual int getDecomposition()
		{
			return decomposition;
		}

		public virtual void setDecomposition(int decompositionMode)
		{
			// Stored only; compare ignores it, unlike Java.
			decomposition = decompositionMode;
		}

		private sealed class CultureCollator : Collator
		{
			private readonly global::System.Globalization.CompareInfo info;

			internal CultureCollator(global::System.Globalization.CompareInfo info)
			{
				this.info = info;
			}

			private global::System.Globalization.CompareOptions options()
			{
				switch (getStrength())
				{
					case PRIMARY:
						return global::System.Globalization.CompareOptions.IgnoreCase | global::System.Globalization.CompareOptions.IgnoreNonSpace;
					case SECONDARY:
						return global::System.Globalization.CompareOptions.IgnoreCase;
					default:
						return global::System.Globalization.CompareOptions.None;
				}
			}

			public override int compare(string source, string target)
			{
				int c = info.Compare(source, target, options());
				return c != 0 || getStrength() != IDENTICAL ? c : global::System.String.CompareOrdinal(source, target);
			}

			public override CollationKey getCollationKey(string source)
			{
				// At IDENTICAL these keys lack the ordinal tie-break in compare, so keys can tie
				// where compare does not; Java's keys always agree.
				return new Key(source, info.GetSortKey(source, options()));
			}

			private sealed class Key : CollationKey
			{
				private readonly global::System.Globalization.SortKey key;

				internal Key(string source, global::System.Globalization.SortKey key) : base(source)
				{
					this.key = key;
				}

				public override int compareTo(CollationKey target)
				{
					return global::System.Globalization.SortKey.Compare(key, ((Key)target).key);
				}

				public override byte[] toByteArray()
				{
					return key.KeyData;
				}

				public override bool equals(object obj)
				{
					return obj is Key k && compareTo(k) == 0;
				}

				public override int hashCode()
				{
					return key.GetHashCode();
				}
			}
		}
	}
}
