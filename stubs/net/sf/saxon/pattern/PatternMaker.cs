// Stand-in for the base engine's PatternMaker: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class PatternMaker : java.lang.Object
	{
		public static byte getAxisForPathStep(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("PatternMaker.getAxisForPathStep is not available in the engine stand-in");
		}
	}
}
