// Stand-in for the Java class library's java.lang.Double, a box over a .NET double; toString follows
// Java's rules for choosing between plain and scientific notation.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class Double : Number, Comparable
	{
		public static readonly Class TYPE = Class.of(typeof(double));
		public const double NaN = double.NaN;
		public const double POSITIVE_INFINITY = double.PositiveInfinity;
		public const double NEGATIVE_INFINITY = double.NegativeInfinity;
		public const double MAX_VALUE = double.MaxValue;
		public const double MIN_VALUE = double.Epsilon;

		private readonly double value;

		public Double(double value)
		{
			this.value = value;
		}

		public static Double valueOf(double d)
		{
			return new Double(d);
		}

		public static Double valueOf(string s)
		{
			return new Double(parseDouble(s));
		}

		public static double parseDouble(string s)
		{
			string t = String.instancehelper_trim(s);
			if (t.EndsWith("d") || t.EndsWith("D") || t.EndsWith("f") || t.EndsWith("F"))
			{
				t = t.Substring(0, t.Length - 1);
			}
			switch (t)
			{
				case "NaN":
					return double.NaN;
				case "Infinity":
				case "+Infinity":
					return double.PositiveInfinity;
				case "-Infinity":
					return double.NegativeInfinity;
			}
			if (t.Length == 0 || !double.TryParse(t, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out double d))
			{
				throw new NumberFormatException("For input string: \"" + s + "\"");
			}
			return d;
		}

		public static bool isNaN(double d)
		{
			return double.IsNaN(d);
		}

		public static bool isInfinite(double d)
		{
			return double.IsInfinity(d);
		}

		public static bool isFinite(double d)
		{
			return double.IsFinite(d);
		}

		public static int compare(double a, double b)
		{
			// NaN sorts lowest and -0.0 equals 0.0 here; Java's compare puts NaN above all values
			// and -0.0 below 0.0.
			return a.CompareTo(b);
		}

		public static long doubleToLongBits(double d)
		{
			return double.IsNaN(d) ? 0x7ff8000000000000L : global::System.BitConverter.DoubleToInt64Bits(d);
		}

		public static long doubleToRawLongBits(double d)
		{
			return global::System.BitConverter.DoubleToInt64Bits(d);
		}

		public static double longBitsToDouble(long l)
		{
			return global::System.BitConverter.Int64BitsToDouble(l);
		}

		public static int hashCode(double d)
		{
			long bits = doubleToLongBits(d);
			return (int)(bits ^ (long)((ulong)bits >> 32));
		}

		public static string toString(double d)
		{
			if (double.IsNaN(d))
			{
				return "NaN";
			}
			if (double.IsPositiveInfinity(d))
			{
				return "Infinity";
			}
			if (double.IsNegativeInfinity(d))
			{
				return "-Infinity";
			}
			if (d == 0)
			{
				return global::System.BitConverter.DoubleToInt64Bits(d) < 0 ? "-0.0" : "0.0";
			}
			string r = global::System.Math.Abs(d).ToString("R", global::System.Globalization.CultureInfo.InvariantCulture);
			string sign = d < 0 ? "-" : "";
			// Split the shortest round-trip form into its digits and decimal exponent.
			int ePos = r.IndexOf('E');
			int exp = ePos < 0 ? 0 : int.Parse(r.Substring(ePos + 1), global::System.Globalization.CultureInfo.InvariantCulture);
			string m = ePos < 0 ? r : r.Substring(0, ePos);
			int dot = m.IndexOf('.');
			string digits = dot < 0 ? m : m.Remove(dot, 1);
			int point = (dot < 0 ? m.Length : dot) + exp;
			int lead = 0;
			while (lead < digits.Length - 1 && digits[lead] == '0')
			{
				lead++;
				point--;
			}
			digits = digits.Substring(lead).TrimEnd('0');
			if (digits.Length == 0)
			{
				digits = "0";
			}
			double abs = global::System.Math.Abs(d);
			if (abs >= 1e-3 && abs < 1e7)
			{
				string intPart = point <= 0 ? "0" : digits.Substring(0, global::System.Math.Min(point, digits.Length)).PadRight(point, '0');
				string frac = point >= digits.Length ? "0" : (point < 0 ? new string('0', -point) + digits : digits.Substring(point));
				return sign + intPart + "." + frac;
			}
			return sign + digits[0] + "." + (digits.Length > 1 ? digits.Substring(1) : "0") + "E" + (point - 1);
		}

		public override int intValue()
		{
			return (int)value;
		}

		public override long longValue()
		{
			return (long)value;
		}

		public override float floatValue()
		{
			return (float)value;
		}

		public override double doubleValue()
		{
			return value;
		}

		public bool isNaN()
		{
			return double.IsNaN(value);
		}

		public int compareTo(object other)
		{
			return compare(value, ((Double)other).value);
		}

		public override bool equals(object obj)
		{
			return obj is Double other && doubleToLongBits(other.value) == doubleToLongBits(value);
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
