// Stand-in for the base engine's StringLength: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class StringLength : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("StringLength.getArguments is not available in the engine stand-in");
		}

		public virtual bool isContextPossiblyUndefined()
		{
			throw new net.sf.saxon.trans.XPathException("StringLength.isContextPossiblyUndefined is not available in the engine stand-in");
		}
	}
}
