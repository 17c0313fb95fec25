// Stand-in for the base engine's QNameTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class QNameTest : java.lang.Object
	{
		public virtual bool matches(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("QNameTest.matches is not available in the engine stand-in");
		}
	}
}
