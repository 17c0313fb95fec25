// Stand-in for the base engine's Count: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Count : net.sf.saxon.expr.Expression
	{
		public static int count(net.sf.saxon.tree.iter.AtomicIterator atomicIterator0)
		{
			throw new net.sf.saxon.trans.XPathException("Count.count is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("Count.getArguments is not available in the engine stand-in");
		}
	}
}
