// Stand-in for the base engine's LookaheadIteratorImpl: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class LookaheadIteratorImpl : java.lang.Object
	{
		public static net.sf.saxon.tree.iter.LookaheadIterator makeLookaheadIterator(net.sf.saxon.om.SequenceIterator sequenceIterator0)
		{
			throw new net.sf.saxon.trans.XPathException("LookaheadIteratorImpl.makeLookaheadIterator is not available in the engine stand-in");
		}
	}
}
