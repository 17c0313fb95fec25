// Stand-in for the base engine's VennPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class VennPattern : net.sf.saxon.pattern.Pattern
	{
		public virtual net.sf.saxon.pattern.Pattern getLHS()
		{
			throw new net.sf.saxon.trans.XPathException("VennPattern.getLHS is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.pattern.Pattern getRHS()
		{
			throw new net.sf.saxon.trans.XPathException("VennPattern.getRHS is not available in the engine stand-in");
		}
	}
}
