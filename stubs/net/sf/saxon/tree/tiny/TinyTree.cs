// Stand-in for the base engine's TinyTree: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyTree : net.sf.saxon.tree.tiny.NodeVectorTree, net.sf.saxon.om.TreeInfo
	{
		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getConfiguration is not available in the engine stand-in");
		}

		public virtual long getDocumentNumber()
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getDocumentNumber is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeInfo selectID(string arg0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.selectID is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator getUnparsedEntityNames()
		{
			throw new net.sf.saxon.trans.XPathException("TinyTree.getUnparsedEntityNames is not available in the engine stand-in");
		}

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
