// Stand-in for the base engine's BuiltInListType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class BuiltInListType : java.lang.Object
	{
		public static net.sf.saxon.type.SimpleType ANY_URIS;
	}
}
