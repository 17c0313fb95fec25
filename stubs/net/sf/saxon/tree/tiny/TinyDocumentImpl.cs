// Stand-in for the base engine's TinyDocumentImpl: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyDocumentImpl : java.lang.Object
	{
		public virtual net.sf.saxon.tree.tiny.TinyTree getTree()
		{
			throw new net.sf.saxon.trans.XPathException("TinyDocumentImpl.getTree is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			throw new net.sf.saxon.trans.XPathException("TinyDocumentImpl.getTreeInfo is not available in the engine stand-in");
		}
	}
}
