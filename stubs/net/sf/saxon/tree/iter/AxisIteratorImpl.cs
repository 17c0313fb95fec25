// Stand-in for the base engine's AxisIteratorImpl: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class AxisIteratorImpl : java.lang.Object, net.sf.saxon.tree.iter.AxisIterator
	{
		public virtual net.sf.saxon.tree.iter.AxisIterator getAnother()
		{
			throw new net.sf.saxon.trans.XPathException("AxisIteratorImpl.getAnother is not available in the engine stand-in");
		}

		public virtual int getProperties()
		{
			throw new net.sf.saxon.trans.XPathException("AxisIteratorImpl.getProperties is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeInfo next()
		{
			throw new net.sf.saxon.trans.XPathException("AxisIteratorImpl.next is not available in the engine stand-in");
		}

		public virtual void close()
		{
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("AxisIteratorImpl.materialize is not available in the engine stand-in");
		}
	}
}
