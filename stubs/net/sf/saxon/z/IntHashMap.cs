// Stand-in for the base engine's IntHashMap: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntHashMap : java.lang.Object
	{
		public IntHashMap()
		{
		}

		public IntHashMap(int arg0)
		{
		}

		public virtual object get(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("IntHashMap.get is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.z.IntIterator keyIterator()
		{
			throw new net.sf.saxon.trans.XPathException("IntHashMap.keyIterator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.z.IntSet keySet()
		{
			throw new net.sf.saxon.trans.XPathException("IntHashMap.keySet is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Location put(int arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("IntHashMap.put is not available in the engine stand-in");
		}

		public virtual void remove(int arg0)
		{
		}

		public virtual int size()
		{
			throw new net.sf.saxon.trans.XPathException("IntHashMap.size is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator valueIterator()
		{
			throw new net.sf.saxon.trans.XPathException("IntHashMap.valueIterator is not available in the engine stand-in");
		}

		public virtual global::java.util.Collection valueSet()
		{
			throw new net.sf.saxon.trans.XPathException("IntHashMap.valueSet is not available in the engine stand-in");
		}
	}
}
