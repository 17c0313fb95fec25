// Stand-in for the base engine's OperandArray: the members that the files call or override.
namespace net.sf.saxon.expr.oper
{
	public class OperandArray : java.lang.Object, global::java.lang.Iterable
	{
		public virtual global::java.util.Iterator iterator()
		{
			throw new net.sf.saxon.trans.XPathException("OperandArray.iterator is not available in the engine stand-in");
		}

		public virtual int getNumberOfOperands()
		{
			throw new net.sf.saxon.trans.XPathException("OperandArray.getNumberOfOperands is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Operand getOperand(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("OperandArray.getOperand is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Operand[] copy()
		{
			throw new net.sf.saxon.trans.XPathException("OperandArray.copy is not available in the engine stand-in");
		}
	}
}
