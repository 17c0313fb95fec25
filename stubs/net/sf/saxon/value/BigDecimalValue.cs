// Stand-in for the base engine's BigDecimalValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class BigDecimalValue : net.sf.saxon.value.DecimalValue
	{
		public BigDecimalValue()
		{
		}

		public BigDecimalValue(object arg0)
		{
		}

		public virtual int compareTo(net.sf.saxon.value.BigDecimalValue bigDecimalValue0)
		{
			throw new net.sf.saxon.trans.XPathException("BigDecimalValue.compareTo is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.DecimalValue makeDecimalValue(string arg0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("BigDecimalValue.makeDecimalValue is not available in the engine stand-in");
		}
	}
}
