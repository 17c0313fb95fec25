// Stand-in for the base engine's RuleChain: the members that the files call or override.
namespace net.sf.saxon.trans.rules
{
	public class RuleChain : java.lang.Object
	{
		public object optimizationData;

		public virtual int getLength()
		{
			throw new net.sf.saxon.trans.XPathException("RuleChain.getLength is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.rules.Rule head()
		{
			throw new net.sf.saxon.trans.XPathException("RuleChain.head is not available in the engine stand-in");
		}
	}
}
