// Stand-in for the base engine's Substring: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Substring : net.sf.saxon.functions.SystemFunction
	{
		public virtual int getArity()
		{
			throw new net.sf.saxon.trans.XPathException("Substring.getArity is not available in the engine stand-in");
		}
	}
}
