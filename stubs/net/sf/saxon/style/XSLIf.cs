// Stand-in for the base engine's XSLIf: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLIf : java.lang.Object
	{
		public static net.sf.saxon.expr.Expression prepareTestAttribute(net.sf.saxon.style.StyleElement saxonWhile0)
		{
			throw new net.sf.saxon.trans.XPathException("XSLIf.prepareTestAttribute is not available in the engine stand-in");
		}
	}
}
