// Stand-in for the base engine's NodeVectorTree: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class NodeVectorTree : java.lang.Object
	{
		public virtual int[] getNameCodeArray()
		{
			throw new net.sf.saxon.trans.XPathException("NodeVectorTree.getNameCodeArray is not available in the engine stand-in");
		}

		public virtual byte[] getNodeKindArray()
		{
			throw new net.sf.saxon.trans.XPathException("NodeVectorTree.getNodeKindArray is not available in the engine stand-in");
		}

		public virtual bool isTyped()
		{
			throw new net.sf.saxon.trans.XPathException("NodeVectorTree.isTyped is not available in the engine stand-in");
		}
	}
}
