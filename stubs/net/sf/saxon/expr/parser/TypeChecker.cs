// Stand-in for the base engine's TypeChecker: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class TypeChecker : java.lang.Object
	{
		public virtual net.sf.saxon.expr.Expression makeArithmeticExpression(net.sf.saxon.expr.Expression lhs, int @operator, net.sf.saxon.expr.Expression rhs)
		{
			throw new net.sf.saxon.trans.XPathException("TypeChecker.makeArithmeticExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeGeneralComparison(net.sf.saxon.expr.Expression lhs, int @operator, net.sf.saxon.expr.Expression rhs)
		{
			throw new net.sf.saxon.trans.XPathException("TypeChecker.makeGeneralComparison is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression processValueOf(net.sf.saxon.expr.Expression select, net.sf.saxon.Configuration config)
		{
			throw new net.sf.saxon.trans.XPathException("TypeChecker.processValueOf is not available in the engine stand-in");
		}

		/// <summary>
		/// Throws instead of checking, whereas Saxon returns the expression, wrapped in type checks
		/// where needed.
		/// </summary>
		public virtual net.sf.saxon.expr.Expression staticTypeCheck(net.sf.saxon.expr.Expression supplied, net.sf.saxon.value.SequenceType req, net.sf.saxon.expr.parser.RoleDiagnostic role, net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			throw new net.sf.saxon.trans.XPathException("TypeChecker.staticTypeCheck is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.Expression staticTypeCheck(net.sf.saxon.expr.Expression expression0, net.sf.saxon.value.SequenceType sequenceType1, bool arg2, net.sf.saxon.expr.parser.RoleLocator roleLocator3, net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor4)
		{
			throw new net.sf.saxon.trans.XPathException("TypeChecker.staticTypeCheck is not available in the engine stand-in");
		}
	}
}
