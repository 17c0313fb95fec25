// Stand-in for the base engine's DecimalValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class DecimalValue : java.lang.Object
	{
		public DecimalValue()
		{
		}

		public DecimalValue(object arg0)
		{
		}

		public const int FIVE = 1;

		public static int fvb;

		public const int THREE = 2;

		public const int TWO = 3;

		public virtual int compareTo(net.sf.saxon.value.DecimalValue decimalValue0)
		{
			throw new net.sf.saxon.trans.XPathException("DecimalValue.compareTo is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.DecimalValue makeDecimalValue(global::java.lang.CharSequence charSequence0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("DecimalValue.makeDecimalValue is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.DecimalValue asAtomic()
		{
			throw new net.sf.saxon.trans.XPathException("DecimalValue.asAtomic is not available in the engine stand-in");
		}

		public virtual object divide(net.sf.saxon.value.DecimalValue decimalValue0, int arg1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("DecimalValue.divide is not available in the engine stand-in");
		}
	}
}
