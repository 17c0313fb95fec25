// Stand-in for the base engine's Translate: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Translate : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("Translate.getArguments is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.z.IntToIntMap getStaticMap()
		{
			throw new net.sf.saxon.trans.XPathException("Translate.getStaticMap is not available in the engine stand-in");
		}
	}
}
