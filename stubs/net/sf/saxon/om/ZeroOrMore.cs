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
			this.content = arg0;
		}

		private object content;

		public virtual int getLength()
		{
			return ((global::java.util.List)content).size();
		}

		public virtual object head()
		{
			return getLength() == 0 ? null : ((global::java.util.List)content).get(0);
		}

		/// <summary>
		/// Always throws here. Saxon gives the item at that index, or null.
		/// </summary>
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
			return ((global::java.util.List)content).iterator();
		}
	}
}
