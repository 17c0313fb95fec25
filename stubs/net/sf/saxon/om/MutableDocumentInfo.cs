// Stand-in for the base engine's MutableDocumentInfo: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class MutableDocumentInfo : net.sf.saxon.om.MutableNodeInfo
	{
		public virtual void resetIndexes()
		{
		}
	}
}
