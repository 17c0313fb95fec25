/*
 * Rewrites a positional pattern into plain boolean patterns that other pattern optimisations can
 * work with. The constructor caches the pattern's node test, that test's adjunct and its position
 * expression. The name and type optimisers ask the node-test adjunct first and treat null as
 * "cannot match". Otherwise they rebuild the position condition through makePosition, which turns
 * a literal integer position, or a comparison on a position call, into a count of preceding
 * siblings that pass the same node test.
 */
namespace com.weldelia.ee.pattern
{
	using global::com.weldelia.ee.optim;
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.expr.parser;
	using global::net.sf.saxon.functions;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.pattern;
	using global::net.sf.saxon.value;
	using global::System;
	public class GeneralPositionalPatternADJ:global::com.weldelia.ee.pattern.PatternADJ
	{
		private global::net.sf.saxon.pattern.NodeTest nodeTest;
		internal global::com.weldelia.ee.pattern.NodeTestADJ nodeTestADJ;
		private global::net.sf.saxon.expr.Expression positionExpr;

		/// <summary>
		/// The returned pattern holds only the positional condition; the node test itself appears
		/// only inside the preceding-sibling count.
		/// </summary>
		private global::net.sf.saxon.pattern.Pattern optimizePosition()
		{
			var positionBooleanExpression = makePosition(this.positionExpr, this.nodeTest);
			var binaryPattern = new BooleanExpressionPattern(positionBooleanExpression);
			this.copyLocationInfo(binaryPattern);
			return binaryPattern;
		}

		/// <summary>
		/// When no rewrite applies, the input expression is returned unchanged, so callers always
		/// get a usable boolean expression.
		/// </summary>
		public static global::net.sf.saxon.expr.Expression makePosition(global::net.sf.saxon.expr.Expression expr, global::net.sf.saxon.pattern.NodeTest nodeTest)
		{
            Expression positionBooleanExpression = expr;
            //add the count function to this and compare it to the value of the 
            //index operand "-1" to get a boolean expression.
            RetainedStaticContext retainedStaticContext = expr.getRetainedStaticContext();
            if (expr is Literal)
            {
                GroundedValue integerPositionalOffset = ((Literal)expr).getValue();
                try
                {
                    // A node at position n among matching siblings has exactly n-1 matching
                    // preceding siblings. For the literal 3, this builds
                    // count(preceding-sibling::test) = 2.
                    if (integerPositionalOffset is IntegerValue)
                    {
                        Expression[] countExpressionOperands = new Expression[1];
                        countExpressionOperands[0] = new AxisExpression(AxisInfo.PRECEDING_SIBLING, nodeTest);
                        Expression countExpression = SystemFunction.makeCall("count", retainedStaticContext, countExpressionOperands);
                        CompareToIntegerConstant compareToIntegerConstanExpression = new CompareToIntegerConstant(countExpression, Token.FEQ, ((IntegerValue)((Literal)expr).getValue()).longValue() - 1);
                        return compareToIntegerConstanExpression;
                    }
                    else
                    {
                        Expression luckyStrike = SystemFunction.makeCall("position", retainedStaticContext, new Expression[0]);                     
                        return new CompareToIntegerConstant(luckyStrike, Token.FEQ, ((IntegerValue)((Literal)expr).getValue()).longValue());                        
                    }
                }
                catch (global::net.sf.saxon.trans.XPathException xPathException)
                {
                    xPathException.printStackTrace();
                }
            }
            else if (expr is CompareToIntegerConstant)
            {
                CompareToIntegerConstant compareToIntegerConstant = (CompareToIntegerConstant)expr;
                // Only the first operand is inspected: the compared expression, whose comparand is
                // held as a constant.
                Operand operand = (Operand)expr.operands().iterator().next();
                Expression operandExpression = operand.getChildExpression();
                // A comparison on a position call is rewritten with the same operator and the
                // constant lowered by one. For example, position() > 2 becomes
                // count(preceding-sibling::test) > 1.
                if (operandExpression.isCallOn(global::ikvm.runtime.Util.getClassFromTypeHandle(typeof(PositionAndLast).TypeHandle)))
                {
                    Expression countExpression2 = SystemFunction.makeCall("count", retainedStaticContext, new Expression[]{new AxisExpression(AxisInfo.PRECEDING_SIBLING, nodeTest)});
                    CompareToIntegerConstant positionLastExpression = new CompareToIntegerConstant(countExpression2, compareToIntegerConstant.getComparisonOperator(), compareToIntegerConstant.getComparand() - 1L);
                    return positionLastExpression;
                }
            }
            return positionBooleanExpression;
		}

		/// <summary>
		/// p must be a GeneralPositionalPattern, otherwise the cast throws.
		/// </summary>
		public GeneralPositionalPatternADJ(global::net.sf.saxon.pattern.Pattern p) : base(p)
		{
			var pattern = (GeneralPositionalPattern)p;
			this.nodeTest = pattern.getNodeTest();
			this.nodeTestADJ = Adjunct.getNodeTestAdjunct(this.nodeTest);
			this.positionExpr = pattern.getPositionExpr();
		}

		public override global::net.sf.saxon.pattern.Pattern optimizeForName(int fingerprint)
		{
			var optimized = this.nodeTestADJ.optimizeForName(fingerprint);
			return optimized == null ? null : this.optimizePosition();
		}

		public override global::net.sf.saxon.pattern.Pattern optimizeForType(int type)
		{
			var optimized = this.nodeTestADJ.optimizeForType(type);
			return optimized == null ? null : this.optimizePosition();
		}

		/// <summary>
		/// Builds axis::test[position-condition] and wraps it as a boolean pattern, so the pattern
		/// matches when the filtered axis yields anything.
		/// </summary>
		public override global::net.sf.saxon.pattern.Pattern applyAxis(byte axis)
		{
			var expr = makePosition(this.positionExpr, this.nodeTest);
			var filter = new FilterExpression(new AxisExpression(axis, this.nodeTest), expr);
			var binexp = new BooleanExpressionPattern(filter);
			this.copyLocationInfo(binexp);
			return binexp;
		}
	}
}
