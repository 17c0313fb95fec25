// Stand-in for the base engine's CodepointCollator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class CodepointCollator : java.lang.Object, net.sf.saxon.lib.StringCollator
	{
		public virtual net.sf.saxon.expr.sort.AtomicMatchKey getCollationKey(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("CodepointCollator.getCollationKey is not available in the engine stand-in");
		}

		public static CodepointCollator getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("CodepointCollator.getInstance is not available in the engine stand-in");
		}

		public virtual string getCollationURI()
		{
			throw new net.sf.saxon.trans.XPathException("CodepointCollator.getCollationURI is not available in the engine stand-in");
		}
	}
}
