// Stand-in for the base engine's NumericValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class NumericValue : net.sf.saxon.value.AtomicValue
	{
		public virtual int compareTo(long arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NumericValue.compareTo is not available in the engine stand-in");
		}

		// The value as a big decimal, read from its string value.
		public virtual global::java.math.BigDecimal getDecimalValue()
		{
			return new global::java.math.BigDecimal(getStringValue());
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

		public static net.sf.saxon.value.NumericValue parseNumber(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NumericValue.parseNumber is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.NumericValue round(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NumericValue.round is not available in the engine stand-in");
		}
	}
}
