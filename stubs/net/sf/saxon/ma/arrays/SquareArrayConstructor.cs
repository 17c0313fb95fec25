// Stand-in for the base engine's SquareArrayConstructor: the members that the files call or override.
namespace net.sf.saxon.ma.arrays
{
	public class SquareArrayConstructor : net.sf.saxon.expr.Expression
	{
		public SquareArrayConstructor()
		{
		}

		public SquareArrayConstructor(global::java.util.List list0)
		{
		}

		public virtual net.sf.saxon.expr.oper.OperandArray getOperanda()
		{
			throw new net.sf.saxon.trans.XPathException("SquareArrayConstructor.getOperanda is not available in the engine stand-in");
		}
	}
}
