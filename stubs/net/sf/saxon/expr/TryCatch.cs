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
			CatchClause clause = new CatchClause();
			clause.nameTest = (net.sf.saxon.pattern.QNameTest)qNameTest0;
			// The operand gets no role here, unlike Saxon's catch operands.
			clause.catchOp = new net.sf.saxon.expr.Operand(this, expression1);
			catchClauses.add(clause);
		}

		private readonly global::java.util.ArrayList catchClauses = new global::java.util.ArrayList();

		public class CatchClause : java.lang.Object
		{
			public net.sf.saxon.expr.Operand catchOp;

			public net.sf.saxon.pattern.QNameTest nameTest;
		}

		public virtual global::java.util.List getCatchClauses()
		{
			return catchClauses;
		}

		public virtual net.sf.saxon.expr.Expression getTryExpr()
		{
			return tryExpr;
		}
	}
}
