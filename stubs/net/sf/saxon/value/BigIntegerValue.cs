// Stand-in for the base engine's BigIntegerValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class BigIntegerValue : net.sf.saxon.value.AtomicValue
	{
		public virtual global::java.math.BigInteger asBigInteger()
		{
			throw new net.sf.saxon.trans.XPathException("BigIntegerValue.asBigInteger is not available in the engine stand-in");
		}
	}
}
