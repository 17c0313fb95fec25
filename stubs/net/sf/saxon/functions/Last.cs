// Stand-in for the base engine's Last: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Last : net.sf.saxon.expr.Expression
	{
		public virtual bool isContextPossiblyUndefined()
		{
			throw new net.sf.saxon.trans.XPathException("Last.isContextPossiblyUndefined is not available in the engine stand-in");
		}
	}
}
