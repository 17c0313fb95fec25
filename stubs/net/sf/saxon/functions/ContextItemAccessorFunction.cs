// Stand-in for the base engine's ContextItemAccessorFunction: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class ContextItemAccessorFunction : net.sf.saxon.functions.SystemFunction
	{
		public virtual net.sf.saxon.expr.Expression makeContextItemExplicit()
		{
			throw new net.sf.saxon.trans.XPathException("ContextItemAccessorFunction.makeContextItemExplicit is not available in the engine stand-in");
		}
	}
}
