// Stand-in for the base engine's DoubleValue: an xs:double.
namespace net.sf.saxon.value
{
	public class DoubleValue : net.sf.saxon.value.NumericValue
	{
		private readonly double value;

		public DoubleValue()
		{
		}

		public DoubleValue(double value)
		{
			this.value = value;
		}

		public static net.sf.saxon.value.AtomicValue NaN = new DoubleValue(double.NaN);

		public static net.sf.saxon.value.AtomicValue ZERO = new DoubleValue(0.0);

		public override double getDoubleValue()
		{
			return value;
		}

		public override bool isNaN()
		{
			return double.IsNaN(value);
		}

		public override bool effectiveBooleanValue()
		{
			return value != 0.0 && !double.IsNaN(value);
		}

		public override string getStringValue()
		{
			// Gives the .NET form: 1e20 becomes "1E+20", where Saxon gives "1.0E20".
			return value.ToString("R", global::System.Globalization.CultureInfo.InvariantCulture);
		}

		public override net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.DOUBLE;
		}

		public override bool equals(object other)
		{
			return other is DoubleValue && ((DoubleValue)other).value.Equals(value);
		}

		public override int hashCode()
		{
			return value.GetHashCode();
		}

		public static void __clinit()
		{
		}
	}
}
