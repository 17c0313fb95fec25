// Stand-in for the base engine's MultiIterator: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class MultiIterator : java.lang.Object
	{
		public MultiIterator()
		{
		}

		public MultiIterator(object arg0)
		{
		}

		public virtual bool hasNext()
		{
			throw new net.sf.saxon.trans.XPathException("MultiIterator.hasNext is not available in the engine stand-in");
		}

		public virtual object next()
		{
			throw new net.sf.saxon.trans.XPathException("MultiIterator.next is not available in the engine stand-in");
		}
	}
}
