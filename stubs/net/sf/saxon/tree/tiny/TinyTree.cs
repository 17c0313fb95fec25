// Stand-in for the base engine's TinyTree: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyTree : net.sf.saxon.tree.tiny.NodeVectorTree
	{
		public virtual net.sf.saxon.om.NodeInfo getRootNode()
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getRootNode is not available in the engine stand-in");
		}

		public virtual int getNameCode(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getNameCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.tiny.TinyNodeImpl getNode(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getNode is not available in the engine stand-in");
		}

		public virtual int getNodeKind(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getNodeKind is not available in the engine stand-in");
		}

		public virtual int getNumberOfNodes()
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getNumberOfNodes is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getSchemaType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getTypeAnnotation(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getTypeAnnotation is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaType[] getTypeArray()
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getTypeArray is not available in the engine stand-in");
		}

		public virtual bool isNilled(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.isNilled is not available in the engine stand-in");
		}
	}
}
