// Stand-in for the base engine's SimplePositionalPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class SimplePositionalPattern : net.sf.saxon.pattern.Pattern
	{
		public virtual net.sf.saxon.pattern.NodeTest getNodeTest()
		{
			throw new net.sf.saxon.trans.XPathException("SimplePositionalPattern.getNodeTest is not available in the engine stand-in");
		}

		public virtual int getPosition()
		{
			throw new net.sf.saxon.trans.XPathException("SimplePositionalPattern.getPosition is not available in the engine stand-in");
		}
	}
}
