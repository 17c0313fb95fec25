// Stand-in for the base engine's LocalParamBlock: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class LocalParamBlock : net.sf.saxon.expr.Expression
	{
		public virtual global::java.lang.Iterable operands()
		{
			throw new net.sf.saxon.trans.XPathException("LocalParamBlock.operands is not available in the engine stand-in");
		}
	}
}
