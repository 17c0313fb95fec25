// Stand-in for the base engine's IntIterator: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntIterator : java.lang.Object
	{
		public virtual bool hasNext()
		{
			throw new net.sf.saxon.trans.XPathException("IntIterator.hasNext is not available in the engine stand-in");
		}

		public virtual int next()
		{
			throw new net.sf.saxon.trans.XPathException("IntIterator.next is not available in the engine stand-in");
		}
	}
}
