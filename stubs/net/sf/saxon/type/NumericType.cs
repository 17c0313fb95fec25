// Stand-in for the base engine's NumericType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class NumericType : java.lang.Object
	{
		public static net.sf.saxon.type.ItemType getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("NumericType.getInstance is not available in the engine stand-in");
		}
	}
}
