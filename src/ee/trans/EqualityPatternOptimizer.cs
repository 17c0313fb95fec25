using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.pattern;

namespace com
{
	namespace weldelia
	{
		namespace ee
		{
			namespace trans
			{



				/// <summary>
				/// A pattern optimizer which optimizes patterns containing an equality predicate based on a hash key of the
				/// string value. Rules of this form are indexed very efficiently: e.g. "key[@name='chapter1']"
				/// </summary>

				public class EqualityPatternOptimizer : PatternOptimizer
				{

					private static EqualityPatternOptimizer THE_INSTANCE = new EqualityPatternOptimizer();

					/// <summary>
					/// Get the singleton instance of this class </summary>
					/// <returns> the singleton instance </returns>

					public static EqualityPatternOptimizer getInstance()
					{
						return THE_INSTANCE;
					}

					/// <returns> <tt>true</tt> if this optimizer is able to handle this pattern </returns>
					[MethodImpl(MethodImplOptions.NoInlining)]
					public override bool appliesTo(net.sf.saxon.pattern.Pattern pattern)
					{
						// Only patterns of the form base[lhs = 'literal'] qualify: the predicate
						// must be a general or value comparison whose right operand is a string
						// literal and whose singleton operator is FEQ. A literal on the left is
						// not recognised.
						if (pattern is PatternWithPredicate)
						{
							Expression filter = ((PatternWithPredicate)pattern).getPredicate();
							if (filter is ComparisonExpression)
							{
								if (filter is GeneralComparison && ((ComparisonExpression)filter).getRhsExpression() is StringLiteral && ((GeneralComparison)filter).getSingletonOperator() == Token.FEQ)
								{
									return true;
								}
								else if (filter is ValueComparison && ((ComparisonExpression)filter).getRhsExpression() is StringLiteral && ((ValueComparison)filter).getSingletonOperator() == Token.FEQ)
								{
									return true;
								}
							}
						}
						return false;
					}

					/// <param name="rule"> The rule whose conditions are to be optimized. The rule includes
					///             a pattern and an action </param>
					/// <param name="pattern"> The match pattern in the rule. This must previously have been checked
					///                by the appliesTo() method to ensure it is a pattern this optimizer can handle. </param>
					/// <param name="preconditions"> A multi-map from preconditions (characteristics and values) to rules. The
					///                       optimizer may add preconditions to this map, which in turn leads to the
					///                       rule being registered under the new precondition. </param>
					/// <param name="characteristics"> A mapping from characteristic objects onto instances of the same
					///                         characteristic. Where the same characteristic is required for two or
					///                         more rules, the optimizer can add it to this map, and subsequent rules
					///                         using the same characteristic will use the instance held here. </param>

					[Signature("(Lcom/weldelia/ee/trans/RuleEE;Lnet/sf/saxon/pattern/Pattern;" + "Ljava/util/Map<Lcom/weldelia/ee/trans/Precondition;" + "Ljava/util/List" + "<Lcom/weldelia/ee/trans/RuleEE;>;>;" + "Ljava/util/Map<Lcom/weldelia/ee/trans/Characteristic;" + "Lcom/weldelia/ee/trans/Characteristic;>;)V")]
					[MethodImpl(MethodImplOptions.NoInlining)]
					public override void process(RuleEE rule, net.sf.saxon.pattern.Pattern pattern, Map preconditions, Map characteristics)
					{
						// The casts rely on appliesTo having returned true for this pattern; any
						// other pattern would fail here with a cast exception.
						Expression equalityExp = ((PatternWithPredicate)pattern).getPredicate();
						Expression lhs = ((ComparisonExpression)equalityExp).getLhsExpression();
						StringCollator collator = ((ComparisonExpression)equalityExp).getAtomicComparer().getCollator();

						// The left operand, together with the comparison's collator, becomes a
						// characteristic. allocateCharacteristic may return an equal instance
						// already held in the map, so rules testing the same expression share one
						// evaluation.
						GeneralComparisonOperand requiredCharacteristic = new GeneralComparisonOperand(collator, lhs);
						requiredCharacteristic = (GeneralComparisonOperand) allocateCharacteristic(characteristics, requiredCharacteristic);

						// The rule is indexed under the collation key of the literal, so a rule
						// matching 'chapter1' is registered under that key and is found by hashing
						// the evaluated value with the same collator.
						Precondition.StringHashPrecondition precondition = new Precondition.StringHashPrecondition(requiredCharacteristic, collator.getCollationKey(java.lang.CharSequence.Cast(((StringLiteral)((ComparisonExpression)equalityExp).getRhsExpression()).getStringValue())), collator);
						addPrecondition(rule, preconditions, precondition);
						// The predicate only narrows the base pattern, so the base pattern is also
						// given to the general optimizer to add its own preconditions for the same
						// rule.
						if (pattern is BasePatternWithPredicate)
						{
							net.sf.saxon.pattern.Pattern basePattern = ((BasePatternWithPredicate)pattern).getBasePattern();
							GeneralPatternOptimizer.getInstance().process(rule, basePattern, preconditions, characteristics);
						}
					}

				}

			}
		}
	}
}
