// Stand-in for the base engine's MutableDocumentInfo: the document node of a tree that updates change.
namespace net.sf.saxon.om
{
	public interface MutableDocumentInfo : net.sf.saxon.om.MutableNodeInfo
	{
		void resetIndexes();
	}
}
