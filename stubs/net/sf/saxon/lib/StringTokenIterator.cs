// Stand-in for the base engine's StringTokenIterator: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class StringTokenIterator : java.lang.Object
	{
		public StringTokenIterator()
		{
		}

		public StringTokenIterator(string arg0)
		{
		}

		public virtual net.sf.saxon.value.StringValue next()
		{
			throw new net.sf.saxon.trans.XPathException("StringTokenIterator.next is not available in the engine stand-in");
		}
	}
}
