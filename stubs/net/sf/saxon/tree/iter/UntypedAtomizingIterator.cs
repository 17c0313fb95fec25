// Stand-in for the base engine's UntypedAtomizingIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class UntypedAtomizingIterator : java.lang.Object
	{
	}
}
