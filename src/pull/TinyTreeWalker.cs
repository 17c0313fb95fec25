namespace com.weldelia.pull
{
	/// <summary>
	/// The walker TreeWalker.makeTreeWalker gives a tiny-tree element or document: it walks the
	/// tree by the same navigation as TreeWalker.
	/// </summary>
	public class TinyTreeWalker : TreeWalker
	{
		public TinyTreeWalker(net.sf.saxon.tree.tiny.TinyNodeImpl startNode) : base(startNode)
		{
		}
	}
}
