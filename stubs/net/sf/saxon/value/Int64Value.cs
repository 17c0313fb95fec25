// Stand-in for the base engine's Int64Value: an integer that fits in a long.
namespace net.sf.saxon.value
{
	public class Int64Value : net.sf.saxon.value.IntegerValue
	{
		private readonly long value;

		public Int64Value()
		{
		}

		public Int64Value(long value)
		{
			this.value = value;
		}

		public Int64Value(long value, net.sf.saxon.type.BuiltInAtomicType type, bool check)
		{
			// Ignores type and check; Saxon labels the value with the type and checks its range.
			this.value = value;
		}

		public static new net.sf.saxon.value.IntegerValue ZERO = new Int64Value(0);

		public override long longValue()
		{
			return value;
		}

		public static net.sf.saxon.value.IntegerValue makeIntegerValue(long value)
		{
			return new Int64Value(value);
		}

		public override string getStringValue()
		{
			return value.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}

		public override bool effectiveBooleanValue()
		{
			return value != 0;
		}

		public override bool equals(object other)
		{
			return other is Int64Value && ((Int64Value)other).value == value;
		}

		public override int hashCode()
		{
			return value.GetHashCode();
		}
	}
}
