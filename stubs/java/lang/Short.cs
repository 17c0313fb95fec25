// Stand-in for the Java class library's java.lang.Short, a box over a .NET short.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class Short : Number, Comparable
	{
		public static readonly Class TYPE = Class.of(typeof(short));
		public const short MAX_VALUE = short.MaxValue;
		public const short MIN_VALUE = short.MinValue;

		private readonly short value;

		public Short(short value)
		{
			this.value = value;
		}

		/// <summary>
		/// Java shares boxes for -128 to 127; this always allocates, so == differs.
		/// </summary>
		public static Short valueOf(short s)
		{
			return new Short(s);
		}

		public static short parseShort(string s)
		{
			return (short)Integer.parseInRange(s, short.MinValue, short.MaxValue);
		}

		public override int intValue()
		{
			return value;
		}

		public override short shortValue()
		{
			return value;
		}

		public int compareTo(object other)
		{
			return value - ((Short)other).value;
		}

		public override bool equals(object obj)
		{
			return obj is Short other && other.value == value;
		}

		public override int hashCode()
		{
			return value;
		}

		public override string toString()
		{
			return Integer.toString(value);
		}
	}
}
