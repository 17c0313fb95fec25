// Stand-in for the base engine's AtomizingIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class AtomizingIterator : java.lang.Object
	{
		public AtomizingIterator()
		{
		}

		public AtomizingIterator(object arg0)
		{
		}
	}
}
