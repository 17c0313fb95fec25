// Stand-in for the base engine's PrecisionDecimalValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class PrecisionDecimalValue : net.sf.saxon.value.AtomicValue
	{
		public virtual bool checkMaxScale(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("PrecisionDecimalValue.checkMaxScale is not available in the engine stand-in");
		}

		public virtual bool checkMinScale(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("PrecisionDecimalValue.checkMinScale is not available in the engine stand-in");
		}
	}
}
