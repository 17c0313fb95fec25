// Stand-in for the base engine's TinyDocumentImpl: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyDocumentImpl : TinyNodeImpl, net.sf.saxon.om.DocumentInfo
	{
		internal TinyDocumentImpl(TinyTree tree) : base(tree, net.sf.saxon.type.Type.DOCUMENT, null, null)
		{
		}

		public override net.sf.saxon.tree.tiny.TinyTree getTree()
		{
			return tree;
		}

		public override net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			return tree;
		}

		global::java.util.Iterator net.sf.saxon.om.DocumentInfo.getUnparsedEntityNames()
		{
			return tree.getUnparsedEntityNames();
		}

		net.sf.saxon.tree.iter.AxisIterator net.sf.saxon.om.DocumentInfo.iterateAxis(int axisNumber)
		{
			return iterateAxis((byte)axisNumber);
		}
	}
}
