// Stand-in for the base engine's XSLFunction: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLFunction : net.sf.saxon.style.StyleElement
	{
		public virtual object getNumberOfArguments()
		{
			throw new net.sf.saxon.trans.XPathException("XSLFunction.getNumberOfArguments is not available in the engine stand-in");
		}
	}
}
