/*
 * Supplies precondition analysis for a WhichOf expression.
 */
using java.util;
using com.weldelia.ee.pattern;
using net.sf.saxon.expr;
namespace com.weldelia.ee.expr
{
	public class WhichOfADJ : ExpressionADJ
	{
		public WhichOfADJ(Expression e):base(e)
		{
		}
		public override Set /*<Expression>*/ getPreconditions(PatternOptimizationEE patternOptimization)
		{
			var whichExpression = (WhichOf) expr;
			// Makes each choice compute and store its own preconditions first, which the grouping
			// and export in WhichOf rely on, then returns the operands' preconditions.
			var iterChoices = whichExpression.choices.iterator();
			while (iterChoices.hasNext())
			{
				var cexpr = (WhichOf.ChoiceExpression) iterChoices.next();
				cexpr.findPreconditions(patternOptimization);
			}
			return getOperandPreconditions(patternOptimization);
		}
	}
}
