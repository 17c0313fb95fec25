// Stand-in for the base engine's IntRangeSet: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class IntRangeSet : net.sf.saxon.z.IntSet
	{
		public virtual bool add(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("IntRangeSet.add is not available in the engine stand-in");
		}
	}
}
