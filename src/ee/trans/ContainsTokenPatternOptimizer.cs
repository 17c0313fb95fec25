/*
 * Recognises patterns whose predicate calls Contains with two arguments, where the second is a
 * string literal holding one space-delimited token and the default collation is the codepoint
 * collation. Such a match is turned into a string-hash precondition on the first argument.
 * appliesTo checks the predicate's shape, and process then reads the same parts without checking
 * again. One shared instance is built in the static constructor and returned by getInstance.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.trans;
using ikvm.@internal;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.pattern;

namespace com.weldelia.ee.trans
{
	public class ContainsTokenPatternOptimizer : PatternOptimizer
	{
		[LineNumberTable(24)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ContainsTokenPatternOptimizer()
		{
		}

		public static ContainsTokenPatternOptimizer getInstance()
		{
			return ContainsTokenPatternOptimizer.THE_INSTANCE;
		}

		[LineNumberTable(new byte[]
		{
			159, 175, 107, 108, 141, 103, 120, 118, 
			114, 206
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool appliesTo(Pattern pattern)
		{
			if (pattern is PatternWithPredicate)
			{
				Expression predicate = ((PatternWithPredicate)pattern).getPredicate();
				if (predicate.isCallOn(ClassLiteral<Contains>.Value))
				{
					SystemFunctionCall systemFunctionCall = (SystemFunctionCall)predicate;
					// All three conditions must hold: arity 2, a string literal as the second
					// argument, and the W3C codepoint collation URI as the default collation name.
					// If any one fails, the method returns false.
					if (systemFunctionCall.getArity() == 2 && systemFunctionCall.getArg(1) is StringLiteral && java.lang.String.instancehelper_equals(predicate.getRetainedStaticContext().getDefaultCollationName(), "http://www.w3.org/2005/xpath-functions/collation/codepoint"))
					{
						string stringValue = ((StringLiteral)systemFunctionCall.getArg(1)).getStringValue();
						// Java matches requires the whole string to fit the pattern: one space,
						// one or more non-space characters, then one space. So " red " qualifies,
						// while "red" and " red blue " do not.
						return java.lang.String.instancehelper_matches(stringValue, " [^ ]+ ");
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Depends on appliesTo having succeeded, since the predicate, the function call and the
		/// literal are all cast without checks.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159, 191, 108, 103, 114, 103, 110, 113, 
			103, 124, 109, 108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/ee/trans/RuleEE;Lnet/sf/saxon/pattern/Pattern;Ljava/util/Map<Lcom/weldelia/ee/trans/Precondition;Ljava/util/List<Lcom/weldelia/ee/trans/RuleEE;>;>;Ljava/util/Map<Lcom/weldelia/ee/trans/Characteristic;Lcom/weldelia/ee/trans/Characteristic;>;)V")]
		public override void process(RuleEE rule, Pattern pattern, Map preconditions, Map characteristics)
		{
			Expression predicate = ((BasePatternWithPredicate)pattern).getPredicate();
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall)predicate;
			string stringValue = ((StringLiteral)systemFunctionCall.getArg(1)).getStringValue();
			// Trimming removes the two spaces the pattern required, so " red " becomes the token
			// "red".
			string token = java.lang.String.instancehelper_trim(stringValue);
			TokenMatchOperand tokenMatchOperand = new TokenMatchOperand(systemFunctionCall.getArg(0));
			// The operand wraps the call's first argument, and the object returned by
			// allocateCharacteristic replaces the new one.
			tokenMatchOperand = (TokenMatchOperand)allocateCharacteristic(characteristics, tokenMatchOperand);
			CodepointCollator instance = CodepointCollator.getInstance();
			CharSequence charSequence = CharSequence.Cast(token);
			// The key comes from the codepoint collator, the same collation appliesTo required as
			// the default.
			AtomicMatchKey collationKey = instance.getCollationKey(charSequence);
			addPrecondition(rule, preconditions, new Precondition.StringHashPrecondition(tokenMatchOperand, collationKey, instance));
		}

		[LineNumberTable(26)]
		static ContainsTokenPatternOptimizer()
		{
			ContainsTokenPatternOptimizer.THE_INSTANCE = new ContainsTokenPatternOptimizer();
		}

		private static ContainsTokenPatternOptimizer THE_INSTANCE;
	}
}
