/*
 * Turns patterns whose predicate tests an expression for equality with an integer constant into
 * rule preconditions. appliesTo checks that shape, and process relies on it having returned true,
 * because process casts without checking. process builds an operand for the compared expression
 * and passes it through the shared characteristics map. It then adds a numeric-comparison
 * precondition with the constant to the rule and hands any base pattern to
 * GeneralPatternOptimizer.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;

using j = java.lang;
using ji = java.io;
using ju = java.util;
using jut = java.util.concurrent;

using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;
namespace com.weldelia.ee.trans
{
	/// <summary>
	/// [element1[@attribute1=1]] is represented by
	/// PatternThatSetsCurrentNodeToCurrent   (internal pattern on element1)
	///   BasePatternWithPredicate
	///       BasePatternWithPredicate
	///          AnchorPattern
	///          NodeTestPattern  (for element node with name element1)
	///       BooleanExpression  with a calculate() of EQ(attribute::*:attribute1, 1) (internal on predicate over attribute::*)
	///   AnchorPattern
	/// </summary>
	public class IntEqualityPatternOptimizer : PatternOptimizer
	{
		/// <summary>
		/// Shared instance created by the static constructor and handed out by getInstance.
		/// </summary>
		private static IntEqualityPatternOptimizer THE_INSTANCE;

		public static IntEqualityPatternOptimizer getInstance()
		{
			return THE_INSTANCE;
		}

		[LineNumberTable(new byte[] {
	159, 169, 104, 108, 138})]
		public override bool appliesTo(Pattern pattern)
		{
			bool result;
			if (pattern is PatternWithPredicate)
			{
				Expression predicate = ((PatternWithPredicate)pattern).getPredicate();
				// Only the FEQ and EQUALS operators qualify; other comparison operators, other
				// predicate types and patterns without a predicate give false.
				result = (predicate is CompareToIntegerConstant)
					&& (((CompareToIntegerConstant)predicate).getComparisonOperator() == Token.FEQ
						|| ((CompareToIntegerConstant)predicate).getComparisonOperator() == Token.EQUALS);
			}
			else
			{
				result = false;
			}
			return result;
		}

		[Signature("(Lcom/weldelia/ee/trans/RuleEE;Lnet/sf/saxon/pattern/Pattern;Ljava/util/Map<Lcom/weldelia/ee/trans/Precondition;Ljava/util/List<Lcom/weldelia/ee/trans/RuleEE;>;>;Ljava/util/Map<Lcom/weldelia/ee/trans/Characteristic;Lcom/weldelia/ee/trans/Characteristic;>;)V")]
		[LineNumberTable(new byte[] {
	159, 177, 108, 108, 103, 111, 108, 105,
	138, 104, 109, 146})]
		public override void process(RuleEE rule, Pattern pattern, ju.Map preconditions, ju.Map characteristics)
		{
			// These casts throw InvalidCastException unless appliesTo accepted the pattern.
			Expression p = ((PatternWithPredicate)pattern).getPredicate();
			Expression subExpression = ((CompareToIntegerConstant)p).getLhsExpression();
			NumericComparisonOperand subPath = new NumericComparisonOperand(subExpression);
			// The precondition is built on the object returned from the map, not on the freshly
			// created operand.
			subPath = (NumericComparisonOperand)allocateCharacteristic(characteristics, subPath);

			// For element1[@attribute1=1] the comparand is 1.
			long value = ((CompareToIntegerConstant)p).getComparand();

			Precondition.NumericComparisonPrecondition precondition = new Precondition.NumericComparisonPrecondition(subPath, value);
			addPrecondition(rule, preconditions, precondition);
			// Only this pattern type exposes a base pattern, so other predicate patterns stop
			// after their predicate is recorded.
			if (pattern is BasePatternWithPredicate)
			{
				Pattern basePattern = ((BasePatternWithPredicate)pattern).getBasePattern();
				GeneralPatternOptimizer.getInstance().process(rule, basePattern, preconditions, characteristics);
			}
		}

		[LineNumberTable(20)]
		static IntEqualityPatternOptimizer()
		{
			THE_INSTANCE = new IntEqualityPatternOptimizer();
		}

		[LineNumberTable(18)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntEqualityPatternOptimizer()
		{
		}

		
	}
}
