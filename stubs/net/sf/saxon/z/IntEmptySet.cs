// Stand-in for the base engine's IntEmptySet: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntEmptySet : java.lang.Object
	{
		public static net.sf.saxon.z.IntSet getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("IntEmptySet.getInstance is not available in the engine stand-in");
		}
	}
}
