// Stand-in for the Java class library's java.lang.Long, a box over a .NET long.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class Long : Number, Comparable
	{
		public static readonly Class TYPE = Class.of(typeof(long));
		public const long MAX_VALUE = long.MaxValue;
		public const long MIN_VALUE = long.MinValue;

		private readonly long value;

		public Long(long value)
		{
			this.value = value;
		}

		// Java keeps one box for each value from -128 to 127, so == on those boxes holds.
		private static readonly Long[] cache = makeCache();

		private static Long[] makeCache()
		{
			Long[] c = new Long[256];
			for (int i = 0; i < c.Length; i++)
			{
				c[i] = new Long(i - 128);
			}
			return c;
		}

		public static Long valueOf(long l)
		{
			return l >= -128 && l <= 127 ? cache[l + 128] : new Long(l);
		}

		/// <summary>
		/// Java's valueOf(String) returns the shared box for -128 to 127; this always builds a new
		/// Long, so == on two results is false.
		/// </summary>
		public static Long valueOf(string s)
		{
			return new Long(parseLong(s));
		}

		public static long parseLong(string s)
		{
			return parseLong(s, 10);
		}

		public static long parseLong(string s, int radix)
		{
			if (s == null || s.Length == 0)
			{
				throw new NumberFormatException("For input string: \"" + s + "\"");
			}
			int i = 0;
			bool negative = false;
			if (s[0] == '-' || s[0] == '+')
			{
				negative = s[0] == '-';
				i = 1;
				if (s.Length == 1)
				{
					throw new NumberFormatException("For input string: \"" + s + "\"");
				}
			}
			global::System.Numerics.BigInteger result = 0;
			for (; i < s.Length; i++)
			{
				int d = Character.digit(s[i], radix);
				if (d < 0)
				{
					throw new NumberFormatException("For input string: \"" + s + "\"");
				}
				result = result * radix + d;
			}
			if (negative)
			{
				result = -result;
			}
			if (result < long.MinValue || result > long.MaxValue)
			{
				throw new NumberFormatException("For input string: \"" + s + "\"");
			}
			return (long)result;
		}

		public static string toString(long l)
		{
			return l.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Java uses radix 10 when the radix is outside 2 to 36; this has no such check.
		/// </summary>
		public static string toString(long l, int radix)
		{
			if (radix == 10)
			{
				return toString(l);
			}
			global::System.Numerics.BigInteger v = l;
			bool negative = v < 0;
			if (negative)
			{
				v = -v;
			}
			StringBuilder sb = new StringBuilder();
			do
			{
				sb.insert(0, Character.forDigit((int)(v % radix), radix));
				v /= radix;
			}
			while (v > 0);
			return (negative ? "-" : "") + sb.toString();
		}

		public static string toHexString(long l)
		{
			return ((ulong)l).ToString("x");
		}

		public static int compare(long a, long b)
		{
			return a < b ? -1 : (a == b ? 0 : 1);
		}

		public static int signum(long l)
		{
			return global::System.Math.Sign(l);
		}

		public static int hashCode(long l)
		{
			return (int)(l ^ (long)((ulong)l >> 32));
		}

		public static int numberOfLeadingZeros(long l)
		{
			return global::System.Numerics.BitOperations.LeadingZeroCount((ulong)l);
		}

		public static int numberOfTrailingZeros(long l)
		{
			return l == 0 ? 64 : global::System.Numerics.BitOperations.TrailingZeroCount(l);
		}

		public static int bitCount(long l)
		{
			return global::System.Numerics.BitOperations.PopCount((ulong)l);
		}

		public static long max(long a, long b)
		{
			return global::System.Math.Max(a, b);
		}

		public static long min(long a, long b)
		{
			return global::System.Math.Min(a, b);
		}

		public override int intValue()
		{
			return (int)value;
		}

		public override long longValue()
		{
			return value;
		}

		public int compareTo(object other)
		{
			return compare(value, ((Long)other).value);
		}

		public override bool equals(object obj)
		{
			return obj is Long other && other.value == value;
		}

		public override int hashCode()
		{
			return hashCode(value);
		}

		public override string toString()
		{
			return toString(value);
		}
	}
}
