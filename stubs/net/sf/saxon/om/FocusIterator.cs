// Stand-in for the base engine's FocusIterator: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class FocusIterator : java.lang.Object
	{
		public virtual void close()
		{
		}

		public virtual net.sf.saxon.om.Item current()
		{
			throw new net.sf.saxon.trans.XPathException("FocusIterator.current is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item next()
		{
			throw new net.sf.saxon.trans.XPathException("FocusIterator.next is not available in the engine stand-in");
		}

		public virtual int position()
		{
			throw new net.sf.saxon.trans.XPathException("FocusIterator.position is not available in the engine stand-in");
		}
	}
}
