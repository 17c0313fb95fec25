// Stand-in for the base engine's HexBinaryValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class HexBinaryValue : net.sf.saxon.value.AtomicValue
	{
		public HexBinaryValue()
		{
		}

		public HexBinaryValue(global::java.lang.CharSequence hex) : this(global::System.Convert.FromHexString(hex.toString()))
		{
		}

		private readonly byte[] binaryValue;

		public HexBinaryValue(byte[] bytes0)
		{
			binaryValue = bytes0;
		}

		public virtual byte[] getBinaryValue()
		{
			return binaryValue;
		}

		public virtual int getLengthInOctets()
		{
			return binaryValue.Length;
		}
	}
}
