// Stand-in for the base engine's DocumentInfo: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface DocumentInfo
	{
		global::java.util.Iterator getUnparsedEntityNames();

		net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0);
	}
}
