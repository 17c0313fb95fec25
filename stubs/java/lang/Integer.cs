// Stand-in for the Java class library's java.lang.Integer, a box over a .NET int.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class Integer : Number, Comparable
	{
		public static readonly Class TYPE = Class.of(typeof(int));
		public const int MAX_VALUE = int.MaxValue;
		public const int MIN_VALUE = int.MinValue;

		private readonly int value;

		public Integer(int value)
		{
			this.value = value;
		}

		// Java keeps one box for each value from -128 to 127, so == on those boxes holds.
		private static readonly Integer[] cache = makeCache();

		private static Integer[] makeCache()
		{
			Integer[] c = new Integer[256];
			for (int i = 0; i < c.Length; i++)
			{
				c[i] = new Integer(i - 128);
			}
			return c;
		}

		public static Integer valueOf(int i)
		{
			return i >= -128 && i <= 127 ? cache[i + 128] : new Integer(i);
		}

		public static Integer valueOf(string s)
		{
			// Always a new box, unlike Java, which returns the cached one for -128 to 127.
			return new Integer(parseInt(s));
		}

		public static int parseInt(string s)
		{
			return parseInt(s, 10);
		}

		public static int parseInt(string s, int radix)
		{
			long l = Long.parseLong(s, radix);
			if (l < int.MinValue || l > int.MaxValue)
			{
				throw new NumberFormatException("For input string: \"" + s + "\"");
			}
			return (int)l;
		}

		// Short and Byte parse through here: an int, then their own range.
		internal static int parseInRange(string s, int min, int max)
		{
			int i = parseInt(s);
			if (i < min || i > max)
			{
				throw new NumberFormatException("Value out of range. Value:\"" + s + "\"");
			}
			return i;
		}

		public static string toString(int i)
		{
			return i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string toString(int i, int radix)
		{
			return Long.toString(i, radix);
		}

		public static string toHexString(int i)
		{
			return ((uint)i).ToString("x");
		}

		public static string toBinaryString(int i)
		{
			return global::System.Convert.ToString(i, 2);
		}

		public static int compare(int a, int b)
		{
			return a < b ? -1 : (a == b ? 0 : 1);
		}

		public static int signum(int i)
		{
			return global::System.Math.Sign(i);
		}

		public static int bitCount(int i)
		{
			return global::System.Numerics.BitOperations.PopCount((uint)i);
		}

		public static int numberOfLeadingZeros(int i)
		{
			return global::System.Numerics.BitOperations.LeadingZeroCount((uint)i);
		}

		public static int numberOfTrailingZeros(int i)
		{
			return i == 0 ? 32 : global::System.Numerics.BitOperations.TrailingZeroCount(i);
		}

		public static int highestOneBit(int i)
		{
			return i == 0 ? 0 : (int)(0x80000000u >> global::System.Numerics.BitOperations.LeadingZeroCount((uint)i));
		}

		public static int hashCode(int i)
		{
			return i;
		}

		public static int max(int a, int b)
		{
			return global::System.Math.Max(a, b);
		}

		public static int min(int a, int b)
		{
			return global::System.Math.Min(a, b);
		}

		public static int sum(int a, int b)
		{
			return a + b;
		}

		public override int intValue()
		{
			return value;
		}

		public int compareTo(object other)
		{
			return compare(value, ((Integer)other).value);
		}

		public override bool equals(object obj)
		{
			return obj is Integer other && other.value == value;
		}

		public override int hashCode()
		{
			return value;
		}

		public override string toString()
		{
			return toString(value);
		}
	}
}
