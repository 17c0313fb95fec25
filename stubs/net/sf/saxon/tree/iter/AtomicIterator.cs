// Stand-in for the base engine's AtomicIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public interface AtomicIterator : net.sf.saxon.tree.iter.UnfailingIterator
	{
		new net.sf.saxon.value.AtomicValue next();
	}
}
