// Stand-in for the base engine's BigDecimalValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class BigDecimalValue : net.sf.saxon.value.DecimalValue
	{
		public BigDecimalValue()
		{
		}

		public BigDecimalValue(object arg0) : base(arg0)
		{
		}

		public virtual int compareTo(net.sf.saxon.value.BigDecimalValue bigDecimalValue0)
		{
			return base.compareTo(bigDecimalValue0);
		}

		public static net.sf.saxon.value.DecimalValue makeDecimalValue(string arg0, bool arg1)
		{
			return net.sf.saxon.value.DecimalValue.makeDecimalValue(global::java.lang.CharSequence.Cast(arg0), arg1);
		}
	}
}
