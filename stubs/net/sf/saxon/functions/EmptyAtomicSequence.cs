// Stand-in for the base engine's EmptyAtomicSequence: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class EmptyAtomicSequence : java.lang.Object
	{
		public static net.sf.saxon.om.AtomicSequence getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("EmptyAtomicSequence.getInstance is not available in the engine stand-in");
		}
	}
}
