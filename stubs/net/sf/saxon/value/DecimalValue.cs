// Stand-in for the base engine's DecimalValue: a number value holding a big decimal.
namespace net.sf.saxon.value
{
	public class DecimalValue : net.sf.saxon.value.NumericValue
	{
		public DecimalValue()
		{
		}

		protected internal global::java.math.BigDecimal value;

		public DecimalValue(object arg0)
		{
			this.value = (global::java.math.BigDecimal)arg0;
		}

		public const int FIVE = 1;

		public const int THREE = 2;

		public const int TWO = 3;

		public virtual int compareTo(net.sf.saxon.value.DecimalValue decimalValue0)
		{
			return value.compareTo(decimalValue0.value);
		}

		public static net.sf.saxon.value.DecimalValue makeDecimalValue(global::java.lang.CharSequence charSequence0, bool arg1)
		{
			// Ignores the second argument, unlike Saxon, where it turns on checking of the lexical
			// form.
			return new net.sf.saxon.value.BigDecimalValue(new global::java.math.BigDecimal(charSequence0.toString().Trim()));
		}

		public override global::java.math.BigDecimal getDecimalValue()
		{
			return value;
		}

		public override double getDoubleValue()
		{
			return value.doubleValue();
		}

		// The canonical form: no exponent, no trailing zeros after the point, and no point for a
		// whole number.
		public override string getStringValue()
		{
			string s = value.toPlainString();
			if (s.Contains('.'))
			{
				s = s.TrimEnd('0').TrimEnd('.');
			}
			return s == "-0" ? "0" : s;
		}

		public override bool equals(object other)
		{
			return other is DecimalValue && value.compareTo(((DecimalValue)other).value) == 0;
		}

		public override int hashCode()
		{
			return getStringValue().GetHashCode();
		}

		public new virtual net.sf.saxon.value.DecimalValue asAtomic()
		{
			return this;
		}

		public virtual object divide(net.sf.saxon.value.DecimalValue decimalValue0, int arg1, object arg2)
		{
			return value.divide(decimalValue0.value, arg1, (int)arg2);
		}
	}
}
