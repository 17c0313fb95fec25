// Stand-in for the base engine's IntSet: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntSet : java.lang.Object
	{
		public virtual bool add(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("IntSet.add is not available in the engine stand-in");
		}

		public virtual bool contains(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("IntSet.contains is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.z.IntSet copy()
		{
			throw new net.sf.saxon.trans.XPathException("IntSet.copy is not available in the engine stand-in");
		}

		public virtual bool isEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("IntSet.isEmpty is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.z.IntIterator iterator()
		{
			throw new net.sf.saxon.trans.XPathException("IntSet.iterator is not available in the engine stand-in");
		}

		public virtual int size()
		{
			throw new net.sf.saxon.trans.XPathException("IntSet.size is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.z.IntSet union(net.sf.saxon.z.IntSet intSet0)
		{
			throw new net.sf.saxon.trans.XPathException("IntSet.union is not available in the engine stand-in");
		}
	}
}
