// Stand-in for the base engine's AnySimpleType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class AnySimpleType : java.lang.Object
	{
		public static net.sf.saxon.type.SimpleType getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("AnySimpleType.getInstance is not available in the engine stand-in");
		}
	}
}
