// Stand-in for the Java class library's java.lang.Float, a box over a .NET float.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class Float : Number, Comparable
	{
		public static readonly Class TYPE = Class.of(typeof(float));
		public const float NaN = float.NaN;
		public const float POSITIVE_INFINITY = float.PositiveInfinity;
		public const float NEGATIVE_INFINITY = float.NegativeInfinity;
		public const float MAX_VALUE = float.MaxValue;

		private readonly float value;

		public Float(float value)
		{
			this.value = value;
		}

		public static Float valueOf(float f)
		{
			return new Float(f);
		}

		public static float parseFloat(string s)
		{
			return (float)Double.parseDouble(s);
		}

		public static bool isNaN(float f)
		{
			return float.IsNaN(f);
		}

		public static bool isInfinite(float f)
		{
			return float.IsInfinity(f);
		}

		public static int compare(float a, float b)
		{
			// As in Double.compare, NaN sorts lowest and -0.0 equals 0.0, unlike Java.
			return a.CompareTo(b);
		}

		public static int floatToIntBits(float f)
		{
			return float.IsNaN(f) ? 0x7fc00000 : global::System.BitConverter.SingleToInt32Bits(f);
		}

		public static float intBitsToFloat(int i)
		{
			return global::System.BitConverter.Int32BitsToSingle(i);
		}

		public static string toString(float f)
		{
			if (float.IsNaN(f) || float.IsInfinity(f) || f == 0)
			{
				return Double.toString(f);
			}
			return Double.toString(double.Parse(f.ToString("R", global::System.Globalization.CultureInfo.InvariantCulture), global::System.Globalization.CultureInfo.InvariantCulture));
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
			return value;
		}

		public override double doubleValue()
		{
			return value;
		}

		public int compareTo(object other)
		{
			return compare(value, ((Float)other).value);
		}

		public override bool equals(object obj)
		{
			return obj is Float other && floatToIntBits(other.value) == floatToIntBits(value);
		}

		public override int hashCode()
		{
			return floatToIntBits(value);
		}

		public override string toString()
		{
			return toString(value);
		}
	}
}
