// Stand-in for the base engine's TailIterator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class TailIterator : java.lang.Object
	{
		public static object make(object arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("TailIterator.make is not available in the engine stand-in");
		}
	}
}
