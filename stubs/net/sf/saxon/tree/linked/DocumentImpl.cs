// Stand-in for the base engine's DocumentImpl: the members that the files call or override.
namespace net.sf.saxon.tree.linked
{
	public class DocumentImpl : java.lang.Object, net.sf.saxon.om.DocumentInfo
	{
		public virtual object getDocumentElement()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentImpl.getDocumentElement is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentImpl.getTreeInfo is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator getUnparsedEntityNames()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentImpl.getUnparsedEntityNames is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("DocumentImpl.iterateAxis is not available in the engine stand-in");
		}
	}
}
