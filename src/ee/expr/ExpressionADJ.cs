/*
 * Base adjunct that pairs an expression with adjuncts for its direct children and gives default
 * behaviour for subclasses to override. The defaults return the expression unchanged, an empty
 * precondition set, or null from unify, so an adjunct without an override matches nothing and adds
 * no preconditions. Preconditions are gathered recursively by wrapping each child and asking its
 * adjunct. Unification pairs children by position once important() has stripped wrapper adjuncts.
 * The static ci holds the node context type used when comparisons are optimized.
 */
namespace com.weldelia.ee.expr
{
	using AxisExpression = net.sf.saxon.expr.AxisExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using FilterExpression = net.sf.saxon.expr.FilterExpression;
	using Operand = net.sf.saxon.expr.Operand;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using RetainedStaticContext = net.sf.saxon.expr.parser.RetainedStaticContext;
	using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using RebindingMap = net.sf.saxon.expr.parser.RebindingMap;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Type = net.sf.saxon.type.Type;
	using Adjunct = com.weldelia.ee.pattern.Adjunct;
	using PatternOptimizationEE = com.weldelia.ee.pattern.PatternOptimizationEE;
	
	public class ExpressionADJ:Adjunct
	{
		public Expression expr;
		
		/// <summary>
		/// One adjunct per child operand, in the order e.operands() yields them; it is filled by
		/// the constructor and read by the positional unify and interpolate helpers.
		/// </summary>
		internal java.util.List operands;
		
		public ExpressionADJ(Expression e)
		{
			this.operands = new java.util.ArrayList();
			this.expr = e;
			java.util.Iterator itr = e.operands().iterator();
			while (itr.hasNext())
			{
				Operand o = (Operand) itr.next();
				operands.add(getExpressionAdjunct(o.getChildExpression()));
			}
		}
		
		/// <summary>
		/// Entry point for a bare expression: it wraps the expression and dispatches to the
		/// subclass's instance override.
		/// </summary>
		public static java.util.Set getPreconditions(PatternOptimizationEE patternOptimization, Expression e)
		{
			ExpressionADJ adjunct = getExpressionAdjunct(e);
			return adjunct.getPreconditions(patternOptimization);
		}
		
		public virtual java.util.Set getPreconditions(PatternOptimizationEE patternOptimization)
		{
			return new java.util.HashSet();
		}
		
		public virtual Expression optimizeForContextType(ContextItemStaticInfo contextItemType)
		{
			return expr;
		}
		
		/// <summary>
		/// Subclasses that only wrap another expression override this to return their operand's
		/// important adjunct, so matching sees through them.
		/// </summary>
		public virtual ExpressionADJ important()
		{
			return this;
		}
		
		public virtual Expression unify(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
		{
			return null;
		}
		
		public virtual Expression interpolateVariables(com.weldelia.ee.optim.RewriteContext rc)
		{
			return expr;
		}
		
		/// <summary>
		/// Unions the preconditions of each direct child of e and skips null results; a leaf with
		/// no operands gives an empty set.
		/// </summary>
		public static java.util.Set getOperandPreconditions(PatternOptimizationEE patternOptimization, Expression e)
		{
			java.util.Set preconditions = new java.util.HashSet();
			java.util.Iterator itr = e.operands().iterator();
			while (itr.hasNext())
			{
				Operand o = (Operand) itr.next();
				java.util.Set childPreconditions = getPreconditions(patternOptimization, o.getChildExpression());
				if (childPreconditions != null)
				{
					preconditions.addAll(childPreconditions);
				}
			}
			return preconditions;
		}
		
		public virtual RetainedStaticContext getRetainedStaticContext()
		{
			return expr.getRetainedStaticContext();
		}
		
		public virtual Expression optimizeForName(int fingerprint)
		{
			return expr;
		}
		
		public virtual Expression optimizeForType(int type)
		{
			return expr;
		}
		
		public virtual java.util.List optimizeOperandsForContextType(ContextItemStaticInfo contextItemType)
		{
			java.util.List result = new java.util.ArrayList();
			java.util.Iterator itr = expr.operands().iterator();
			while (itr.hasNext())
			{
				Operand o = (Operand) itr.next();
				ExpressionADJ oAdj = getExpressionAdjunct(o.getChildExpression());
				result.add(oAdj.optimizeForContextType(contextItemType));
			}
			return result;
		}
		
		/// <summary>
		/// Builds a step that selects element nodes on the given axis and filters them with this
		/// expression as the predicate, so the child axis yields child::element()[expr].
		/// </summary>
		public virtual Expression applyAxis(byte axis)
		{
			int ba = axis;
			AxisExpression ae = new AxisExpression((byte) ba, NodeKindTest.ELEMENT);
			FilterExpression result = new FilterExpression(ae, expr);
			return result;
		}
		
		public virtual Expression evaluateAgainstBoolean(Expression e, PatternOptimizationEE patternOptimization)
		{
			return expr;
		}
		
		/// <summary>
		/// Same union as the static overload, but over this adjunct's own expression;
		/// BinaryExpressionADJ uses it for its preconditions.
		/// </summary>
		public virtual java.util.Set getOperandPreconditions(PatternOptimizationEE patternOptimization)
		{
			java.util.Set preconditions = new java.util.HashSet();
			java.util.Iterator itr = expr.operands().iterator();
			while (itr.hasNext())
			{
				Operand o = (Operand) itr.next();
				java.util.Set childPreconditions = getPreconditions(patternOptimization, o.getChildExpression());
				if (childPreconditions != null)
				{
					preconditions.addAll(childPreconditions);
				}
			}
			return preconditions;
		}
		
		public virtual Expression copyLocationInfo(Expression e)
		{
			net.sf.saxon.expr.parser.ExpressionTool.copyLocationInfo(expr, e);
			return e;
		}
		
		public virtual bool isCallOn(java.lang.Class function)
		{
			return expr.isCallOn(function);
		}
		
		public virtual bool sameClass(ExpressionADJ adj)
		{
			// True when either the wrapped expressions or the adjuncts themselves share a runtime
			// type.
			return expr.GetType().Equals(adj.expr.GetType()) || GetType().Equals(adj.GetType());
		}

		public virtual java.util.Set unifyingBindings(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
		{
			return null;
		}
		
		public virtual Expression[] unifyOperands(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
		{
			// Operand counts must match. Two adjuncts with no operands give an empty array, which
			// is success because only null means failure. Otherwise each pair is unified after
			// important(), and the first failure aborts with null.
			if (operands.size() == source.operands.size())
			{
				Expression[] result = new Expression[operands.size()];
				for (int i = 0; i < operands.size(); i++)
				{
					ExpressionADJ oa0 = ((ExpressionADJ) operands.get(i)).important();
					ExpressionADJ oa1 = ((ExpressionADJ) source.operands.get(i)).important();
					Expression u = oa0.unify(oa1, rc);
					if (u == null)
					{
						return null;
					}
					result[i] = u;
				}
				return result;
			}
			return null;
		}
		
		public virtual java.util.Set unifyOperandBindings(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
		{
			if (operands.size() == source.operands.size())
			{
				for (int i = 0; i < operands.size(); i++)
				{
					ExpressionADJ oa0 = ((ExpressionADJ) operands.get(i)).important();
					ExpressionADJ oa1 = ((ExpressionADJ) source.operands.get(i)).important();
					// Here the source operand is the receiver of unify, the reverse of
					// unifyOperands; the unified expressions are discarded, and only success
					// matters.
					Expression u = oa1.unify(oa0, rc);
					if (u == null)
					{
						return null;
					}
				}
				// On success the result is a one-element set holding the rewrite context itself.
				java.util.HashSet set = new java.util.HashSet();
				set.add(rc);
				return set;
			}
			return null;
		}
		
		public virtual Expression[] interpolateVariablesOperands(com.weldelia.ee.optim.RewriteContext rc)
		{
			Expression[] result = new Expression[operands.size()];
			for (int i = 0; i < operands.size(); i++)
			{
				ExpressionADJ oa = (ExpressionADJ) operands.get(i);
				// Each operand adjunct interpolates on its own, and the array keeps operand order
				// so BlockADJ can rebuild a block from it directly.
				result[i] = oa.interpolateVariables(rc);
			}
			return result;
		}
		
		/*
		* Simple-mindedly export subordinate structure
		*/
		
		public virtual void export(net.sf.saxon.trace.ExpressionPresenter @out)
		{
			expr.export(@out);
		}
		
		static ExpressionADJ()
		{
			// Context item known only to be a node; ComparisonADJ optimizes against this before it
			// matches precondition definitions.
			ci = new net.sf.saxon.expr.parser.ContextItemStaticInfo(Type.NODE, false);
		}
		
		public static ContextItemStaticInfo ci;
	}
}
