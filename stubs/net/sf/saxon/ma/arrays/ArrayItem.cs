// Stand-in for the base engine's ArrayItem: the members that the files call or override.
namespace net.sf.saxon.ma.arrays
{
	public class ArrayItem : net.sf.saxon.functions.AbstractFunction
	{
		public virtual int arrayLength()
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.arrayLength is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem concat(net.sf.saxon.ma.arrays.ArrayItem arrayItem0)
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.concat is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue get(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.get is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem insert(int arg0, net.sf.saxon.om.GroundedValue groundedValue1)
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.insert is not available in the engine stand-in");
		}

		public virtual bool isEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.isEmpty is not available in the engine stand-in");
		}

		public virtual global::java.lang.Iterable members()
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.members is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem put(int arg0, net.sf.saxon.om.GroundedValue groundedValue1)
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.put is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem remove(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.remove is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem removeSeveral(net.sf.saxon.z.IntSet intSet0)
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.removeSeveral is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.ma.arrays.ArrayItem subArray(int arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ArrayItem.subArray is not available in the engine stand-in");
		}
	}
}
