// Stand-in for the base engine's ArrayBlock: the members that the files call or override.
namespace net.sf.saxon.ma.arrays
{
	public class ArrayBlock : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.oper.OperandArray getOperanda()
		{
			throw new net.sf.saxon.trans.XPathException("ArrayBlock.getOperanda is not available in the engine stand-in");
		}
	}
}
