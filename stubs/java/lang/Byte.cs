// Stand-in for the Java class library's java.lang.Byte, a box over a signed byte.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class Byte : Number, Comparable
	{
		public static readonly Class TYPE = Class.of(typeof(byte));
		public const sbyte MAX_VALUE = sbyte.MaxValue;
		public const sbyte MIN_VALUE = sbyte.MinValue;

		private readonly sbyte value;

		public Byte(sbyte value)
		{
			this.value = value;
		}

		public static Byte valueOf(sbyte b)
		{
			// Each call boxes anew; Java returns cached instances.
			return new Byte(b);
		}

		public static Byte valueOf(byte b)
		{
			return new Byte((sbyte)b);
		}

		public static sbyte parseByte(string s)
		{
			return (sbyte)Integer.parseInRange(s, sbyte.MinValue, sbyte.MaxValue);
		}

		public override int intValue()
		{
			return value;
		}

		public override byte byteValue()
		{
			return (byte)value;
		}

		public int compareTo(object other)
		{
			return value - ((Byte)other).value;
		}

		public override bool equals(object obj)
		{
			return obj is Byte other && other.value == value;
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
