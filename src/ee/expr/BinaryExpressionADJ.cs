/*
 * Wraps a two-operand expression so pattern optimization can unify it with another, rewrite its
 * operands and collect preconditions. The constructor caches both operands, their adjuncts and the
 * operator code. unify, interpolateVariables and optimizeForContextType each copy the wrapped
 * expression with a new rebinding map and set its two operands to new values. processRewrites
 * swaps in rewritten operand adjuncts and then calls updated to build a new adjunct from them.
 */
namespace com.weldelia.ee.expr
{
	using Expression = net.sf.saxon.expr.Expression;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using Adjunct = com.weldelia.ee.pattern.Adjunct;
	using PatternOptimizationEE = com.weldelia.ee.pattern.PatternOptimizationEE;
	using RebindingMap = net.sf.saxon.expr.parser.RebindingMap;
	using RetainedStaticContext = net.sf.saxon.expr.parser.RetainedStaticContext;
	using XPathException = net.sf.saxon.trans.XPathException;
	
	public class BinaryExpressionADJ:ExpressionADJ
	{
		
		public BinaryExpressionADJ(Expression e):base(e)
		{
			// The constructor needs e to be a binary expression; any other type fails this cast.
			net.sf.saxon.expr.BinaryExpression b = (net.sf.saxon.expr.BinaryExpression) e;
			lhs = b.getLhsExpression();
			rhs = b.getRhsExpression();
			op = b.getOperator();
			lhsADJ = getExpressionAdjunct(lhs);
			rhsADJ = getExpressionAdjunct(rhs);
		}
		
		/// <summary>
		/// Builds the result of a rewrite: a copy of the wrapped expression whose operands are the
		/// expressions of the current lhsADJ and rhsADJ, wrapped in a fresh adjunct.
		/// </summary>
		public virtual Adjunct updated()
		{
			net.sf.saxon.expr.BinaryExpression copy = (net.sf.saxon.expr.BinaryExpression) expr.copy(new net.sf.saxon.expr.parser.RebindingMap());
			copy.setLhsExpression(lhsADJ.expr);
			copy.setRhsExpression(rhsADJ.expr);
			return getExpressionAdjunct(copy);
		}
		
		public override java.util.Set getPreconditions(PatternOptimizationEE patternOptimization)
		{
			return getOperandPreconditions(patternOptimization);
		}
		
		public override Expression optimizeForContextType(ContextItemStaticInfo contextItemType)
		{
			java.util.List operands = optimizeOperandsForContextType(contextItemType);
			net.sf.saxon.expr.BinaryExpression copy = (net.sf.saxon.expr.BinaryExpression) expr.copy(new net.sf.saxon.expr.parser.RebindingMap());
			copy.setLhsExpression((Expression) operands.get(0));
			copy.setRhsExpression((Expression) operands.get(1));
			return copy;
		}
		
		public override Expression unify(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
		{
			// Matching needs the same class and the same operator code, so 'a + b' never unifies
			// with 'a - b'. Operands are compared through important(), so wrapper adjuncts are
			// skipped. The right side is tried only after the left succeeds, and any failure gives
			// null.
			if (sameClass(source) && op == ((BinaryExpressionADJ) source).op)
			{
				BinaryExpressionADJ o = (BinaryExpressionADJ) source;
				Expression u0 = lhsADJ.important().unify(o.lhsADJ.important(), rc);
				if (u0 != null)
				{
					Expression u1 = rhsADJ.important().unify(o.rhsADJ.important(), rc);
					if (u1 != null)
					{
						net.sf.saxon.expr.BinaryExpression nb = (net.sf.saxon.expr.BinaryExpression) expr.copy(new net.sf.saxon.expr.parser.RebindingMap());
						nb.setLhsExpression(u0);
						nb.setRhsExpression(u1);
						return nb;
					}
				}
			}
			return null;
		}
		
		public override java.util.Set unifyingBindings(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
		{
			// Unlike unify, operands are checked through the inherited operands list rather than
			// lhsADJ and rhsADJ, and the set built there is returned as is.
			if (sameClass(source) && op == ((BinaryExpressionADJ) source).op)
			{
				// The operator code and per-operand unification are checked here.
				java.util.Set bindings = unifyOperandBindings(source, rc);
				return bindings;
			}
			return null;
		}
		
		public override Expression interpolateVariables(com.weldelia.ee.optim.RewriteContext rc)
		{
			net.sf.saxon.expr.BinaryExpression copy = (net.sf.saxon.expr.BinaryExpression) expr.copy(new net.sf.saxon.expr.parser.RebindingMap());
			copy.setLhsExpression(lhsADJ.interpolateVariables(rc));
			copy.setRhsExpression(rhsADJ.interpolateVariables(rc));
			return copy;
		}
		
		public override Adjunct processRewrites(PatternOptimizationEE patternOptimization)
		{
			ExpressionADJ lhs = (ExpressionADJ) lhsADJ.processRewrites(patternOptimization);
			ExpressionADJ rhs = (ExpressionADJ) rhsADJ.processRewrites(patternOptimization);
			// A null from a child means it had nothing to rewrite; when both are null the node is
			// unchanged and null is passed up.
			if (lhs == null && rhs == null)
			{
				return null;
			}
			// The cached adjuncts are replaced here, before updated copies their expressions into
			// a new expression.
			if (lhs != null)
			{
				lhsADJ = lhs;
			}
			if (rhs != null)
			{
				rhsADJ = rhs;
			}
			return updated();
		}

		protected internal Expression lhs;
		protected internal Expression rhs;
		
		protected internal ExpressionADJ lhsADJ;
		
		protected internal ExpressionADJ rhsADJ;
		
		protected internal int op;
	}
}
