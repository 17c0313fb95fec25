// Stand-in for the base engine's VirtualTreeInfo: the tree of a virtual copy; it records whether the
// copy shares the accumulator values of its original.
namespace net.sf.saxon.tree.wrapper
{
	public class VirtualTreeInfo : java.lang.Object
	{
		private bool copyAccumulators;

		public virtual void setCopyAccumulators(bool copy)
		{
			copyAccumulators = copy;
		}

		public virtual bool isCopyAccumulators()
		{
			return copyAccumulators;
		}
	}
}
