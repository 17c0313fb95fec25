// Stand-in for the base engine's LookaheadIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public interface LookaheadIterator : net.sf.saxon.om.SequenceIterator
	{
		bool hasNext();
	}
}
