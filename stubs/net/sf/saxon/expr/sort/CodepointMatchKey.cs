// Stand-in for the base engine's CodepointMatchKey: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class CodepointMatchKey : java.lang.Object
	{
		public CodepointMatchKey()
		{
		}

		public CodepointMatchKey(string arg0)
		{
		}

		public virtual int compareTo(net.sf.saxon.expr.sort.CodepointMatchKey codepointMatchKey0)
		{
			throw new net.sf.saxon.trans.XPathException("CodepointMatchKey.compareTo is not available in the engine stand-in");
		}
	}
}
