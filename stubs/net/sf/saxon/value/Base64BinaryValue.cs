// Stand-in for the base engine's Base64BinaryValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class Base64BinaryValue : net.sf.saxon.value.AtomicValue
	{
		public Base64BinaryValue()
		{
		}

		public Base64BinaryValue(object arg0)
		{
		}

		public virtual byte[] getBinaryValue()
		{
			throw new net.sf.saxon.trans.XPathException("Base64BinaryValue.getBinaryValue is not available in the engine stand-in");
		}

		public virtual int getLengthInOctets()
		{
			throw new net.sf.saxon.trans.XPathException("Base64BinaryValue.getLengthInOctets is not available in the engine stand-in");
		}
	}
}
