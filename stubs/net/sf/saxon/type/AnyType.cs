// Stand-in for the base engine's AnyType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class AnyType : java.lang.Object
	{
		public static net.sf.saxon.type.SchemaType Instance;

		public static net.sf.saxon.type.SchemaType getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("AnyType.getInstance is not available in the engine stand-in");
		}
	}
}
