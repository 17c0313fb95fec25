/*
 * Turns an ancestor-qualified pattern into a boolean precondition on the characteristic of its
 * upper pattern, then passes the base pattern on to the general optimizer. Callers check appliesTo
 * before calling process, and one shared instance is reached through getInstance.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.trans;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;

namespace com.weldelia.ee.trans
{
	public class AncestorPatternOptimizer : PatternOptimizer
	{
		[LineNumberTable(16)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AncestorPatternOptimizer()
		{
		}

		/// <summary>
		/// Returns the single instance built by the static constructor; the class has no instance
		/// fields, so one object can serve every caller.
		/// </summary>
		public static AncestorPatternOptimizer getInstance()
		{
			return AncestorPatternOptimizer.THE_INSTANCE;
		}

		[LineNumberTable(25)]
		public override bool appliesTo(Pattern pattern)
		{
			return pattern is AncestorQualifiedPattern;
		}

		/// <summary>
		/// Needs a pattern that passed appliesTo, because the pattern is cast to
		/// AncestorQualifiedPattern without a check.
		/// </summary>
		[LineNumberTable(new byte[] { 159, 171, 108, 113, 104, 143, 104, 138, 109, 114 })]
		[Signature("(Lcom/weldelia/ee/trans/RuleEE;Lnet/sf/saxon/pattern/Pattern;Ljava/util/Map<Lcom/weldelia/ee/trans/Precondition;Ljava/util/List<Lcom/weldelia/ee/trans/RuleEE;>;>;Ljava/util/Map<Lcom/weldelia/ee/trans/Characteristic;Lcom/weldelia/ee/trans/Characteristic;>;)V")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void process(RuleEE rule, Pattern pattern, Map preconditions, Map characteristics)
		{
			Pattern upperPattern = ((AncestorQualifiedPattern)pattern).getUpperPattern();
			// The flag is true only when the upward axis is PARENT; any other axis gives false.
			AncestorCharacteristic characteristic = new AncestorCharacteristic(upperPattern, ((AncestorQualifiedPattern)pattern).getUpwardsAxis() == net.sf.saxon.om.AxisInfo.PARENT);
			// Later steps use the object returned by allocateCharacteristic rather than the one
			// just built, so the precondition refers to whatever the characteristics map holds.
			AncestorCharacteristic ancestorCharacteristic = (AncestorCharacteristic)allocateCharacteristic(characteristics, characteristic);
			Precondition.BooleanPrecondition precondition = new Precondition.BooleanPrecondition(ancestorCharacteristic);
			addPrecondition(rule, preconditions, precondition);
			Pattern basePattern = ((AncestorQualifiedPattern)pattern).getBasePattern();
			// The base pattern is processed with the same rule and maps, so its own preconditions
			// are added to this rule as well.
			GeneralPatternOptimizer.getInstance().process(rule, basePattern, preconditions, characteristics);
		}

		[LineNumberTable(18)]
		static AncestorPatternOptimizer()
		{
			AncestorPatternOptimizer.THE_INSTANCE = new AncestorPatternOptimizer();
		}

		private static AncestorPatternOptimizer THE_INSTANCE;
	}
}
