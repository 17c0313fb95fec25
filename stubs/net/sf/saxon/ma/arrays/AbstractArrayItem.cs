// Stand-in for the base engine's AbstractArrayItem: the members that the files call or override.
namespace net.sf.saxon.ma.arrays
{
	public class AbstractArrayItem : net.sf.saxon.ma.arrays.ArrayItem
	{
		public virtual int arrayLength()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.arrayLength is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem concat(net.sf.saxon.ma.arrays.ArrayItem other)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.concat is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue get(int index)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.get is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem insert(int position, net.sf.saxon.om.GroundedValue member)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.insert is not available in the engine stand-in");
		}

		public virtual bool isEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.isEmpty is not available in the engine stand-in");
		}

		public virtual global::java.lang.Iterable members()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.members is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem put(int index, net.sf.saxon.om.GroundedValue newValue)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.put is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem remove(int index)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.remove is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem removeSeveral(net.sf.saxon.z.IntSet positions)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.removeSeveral is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem subArray(int start, int end)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractArrayItem.subArray is not available in the engine stand-in");
		}
	}
}
