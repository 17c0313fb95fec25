// Stand-in for the base engine's ZeroOrMore: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class ZeroOrMore : java.lang.Object
	{
		public ZeroOrMore()
		{
		}

		public ZeroOrMore(object arg0)
		{
		}

		public virtual int getLength()
		{
			throw new net.sf.saxon.trans.XPathException("ZeroOrMore.getLength is not available in the engine stand-in");
		}

		public virtual object head()
		{
			throw new net.sf.saxon.trans.XPathException("ZeroOrMore.head is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.IntegerValue itemAt(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ZeroOrMore.itemAt is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.UnfailingIterator iterate()
		{
			throw new net.sf.saxon.trans.XPathException("ZeroOrMore.iterate is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator iterator()
		{
			throw new net.sf.saxon.trans.XPathException("ZeroOrMore.iterator is not available in the engine stand-in");
		}
	}
}
