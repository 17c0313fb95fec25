using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	/// <summary>
	/// Static implementations of the EXPath binary functions, bound by their Java names to the
	/// binary namespace.
	/// </summary>
	public class EXPathBinary : java.lang.Object
	{
		public const string NAMESPACE = "http://expath.org/ns/binary";

		public const string PREFIX = "bin";

		// bin:part($in, $offset, $size): the size octets of in starting at offset.
		public static ZeroOrOne part(ZeroOrOne @in, One offset, One size)
		{
			if (@in.head() == null)
			{
				return ZeroOrOne.empty();
			}
			byte[] bytes = ((Base64BinaryValue)@in.head()).getBinaryValue();
			long off = ((IntegerValue)offset.head()).longValue();
			long len = ((IntegerValue)size.head()).longValue();
			if (len < 0)
			{
				throw error("negative-size", "Size " + len + " is negative");
			}
			if (off < 0 || off + len > bytes.Length)
			{
				throw error("index-out-of-range", "Range from " + off + " for " + len + " octets is outside the " + bytes.Length + " octets of the input");
			}
			byte[] result = new byte[len];
			System.Array.Copy(bytes, off, result, 0, len);
			return new ZeroOrOne(new Base64BinaryValue(result));
		}

		private static XPathException error(string code, string message)
		{
			XPathException e = new XPathException(message);
			e.setErrorCodeQName(new StructuredQName(PREFIX, NAMESPACE, code));
			return e;
		}
	}
}
