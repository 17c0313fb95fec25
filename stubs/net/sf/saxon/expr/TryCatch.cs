// Stand-in for the base engine's TryCatch: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class TryCatch : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression tryExpr;

		public TryCatch()
		{
		}

		public TryCatch(net.sf.saxon.expr.Expression expression0)
		{
			this.tryExpr = expression0;
		}

		public virtual void addCatchExpression(object qNameTest0, net.sf.saxon.expr.Expression expression1)
		{
		}

		public class CatchClause : java.lang.Object
		{
			public net.sf.saxon.expr.Operand catchOp;

			public net.sf.saxon.pattern.QNameTest nameTest;
		}

		public virtual global::java.util.List getCatchClauses()
		{
			throw new net.sf.saxon.trans.XPathException("TryCatch.getCatchClauses is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getTryExpr()
		{
			return tryExpr;
		}
	}
}
