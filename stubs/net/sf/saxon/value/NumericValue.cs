// Stand-in for the base engine's NumericValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class NumericValue : net.sf.saxon.value.AtomicValue
	{
		public virtual int compareTo(long arg0)
		{
			net.sf.saxon.value.IntegerValue integer = this as net.sf.saxon.value.IntegerValue;
			return integer != null ? integer.longValue().CompareTo(arg0) : getDoubleValue().CompareTo((double)arg0);
		}

		public virtual net.sf.saxon.value.DecimalValue getDecimalValue()
		{
			throw new net.sf.saxon.trans.XPathException("NumericValue.getDecimalValue is not available in the engine stand-in");
		}

		public virtual double getDoubleValue()
		{
			throw new net.sf.saxon.trans.XPathException("NumericValue.getDoubleValue is not available in the engine stand-in");
		}

		public virtual bool isWholeNumber()
		{
			throw new net.sf.saxon.trans.XPathException("NumericValue.isWholeNumber is not available in the engine stand-in");
		}

		public virtual int longValue()
		{
			throw new net.sf.saxon.trans.XPathException("NumericValue.longValue is not available in the engine stand-in");
		}

		// A number from the text of a numeric literal: an integer when it is all digits, else a
		// double; NaN when it is not a number.
		public static net.sf.saxon.value.NumericValue parseNumber(string arg0)
		{
			string s = net.sf.saxon.value.Whitespace.trim(arg0);
			long integer;
			double d;
			if (s != null && global::System.Text.RegularExpressions.Regex.IsMatch(s, "^[0-9]+$")
				&& long.TryParse(s, global::System.Globalization.NumberStyles.None, global::System.Globalization.CultureInfo.InvariantCulture, out integer))
			{
				return new net.sf.saxon.value.Int64Value(integer);
			}
			if (s != null && global::System.Text.RegularExpressions.Regex.IsMatch(s, "^([0-9]+(\\.[0-9]*)?|\\.[0-9]+)([eE][+-]?[0-9]+)?$")
				&& double.TryParse(s, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out d))
			{
				return new net.sf.saxon.value.DoubleValue(d);
			}
			return (net.sf.saxon.value.NumericValue)net.sf.saxon.value.DoubleValue.NaN;
		}

		public virtual net.sf.saxon.value.NumericValue round(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NumericValue.round is not available in the engine stand-in");
		}
	}
}
