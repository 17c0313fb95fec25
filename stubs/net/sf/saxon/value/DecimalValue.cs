// Stand-in for the base engine's DecimalValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class DecimalValue : java.lang.Object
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

		public static int fvb;

		public const int THREE = 2;

		public const int TWO = 3;

		public virtual int compareTo(net.sf.saxon.value.DecimalValue decimalValue0)
		{
			return value.compareTo(decimalValue0.value);
		}

		public static net.sf.saxon.value.DecimalValue makeDecimalValue(global::java.lang.CharSequence charSequence0, bool arg1)
		{
			return new net.sf.saxon.value.BigDecimalValue(new global::java.math.BigDecimal(charSequence0.toString().Trim()));
		}

		public virtual net.sf.saxon.value.DecimalValue asAtomic()
		{
			return this;
		}

		public virtual object divide(net.sf.saxon.value.DecimalValue decimalValue0, int arg1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("DecimalValue.divide is not available in the engine stand-in");
		}
	}
}
