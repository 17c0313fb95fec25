// Stand-in for the base engine's Current: the members that the files call or override.
namespace net.sf.saxon.ma.map
{
	public class Current : java.lang.Object
	{
		public static net.sf.saxon.om.StructuredQName FN_CURRENT;
	}
}
