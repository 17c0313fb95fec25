/*
 * Optimization adjunct for a pattern that sets current(): it unwraps the inner pattern, lets that
 * pattern's own adjunct optimize it, and rewraps the result. optimizeForName and optimizeForType
 * pass along a null result and otherwise wrap the specialised pattern in a new
 * PatternThatSetsCurrent. optimizePattern instead binds current to the context item in a let
 * expression around a boolean expression result, returns a universal result unwrapped, and
 * otherwise keeps the unoptimized pattern.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;



#pragma warning disable 109


namespace com.weldelia.ee.pattern
{
	public class PatternThatSetsCurrentADJ : PatternADJ
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {159, 159, 105, 103, 108, 113})]
		public PatternThatSetsCurrentADJ(net.sf.saxon.pattern.Pattern p) : base(p)
		{
			net.sf.saxon.pattern.PatternThatSetsCurrent patternThatSetsCurrent;
			// The constructor requires a PatternThatSetsCurrent, or this cast throws.
			patternThatSetsCurrent = (net.sf.saxon.pattern.PatternThatSetsCurrent) p;
			this.wrappedPattern = patternThatSetsCurrent.getWrappedPattern();
			this.wrappedPatternADJ = Adjunct.getPatternAdjunct(this.wrappedPattern);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {159, 166, 109, 99, 130})]
		public override net.sf.saxon.pattern.Pattern optimizeForName(int fingerprint)
		{
			net.sf.saxon.pattern.Pattern result;
			// A null from the inner adjunct means no specialised form exists, so null is passed on
			// unchanged.
			result = this.wrappedPatternADJ.optimizeForName(fingerprint);
			if (result == null)
			{
				return null;
			}
			// Rewrapping keeps current() set for the specialised inner pattern, and the new
			// wrapper takes this pattern's location info.
			return this.copyLocationInfo(new net.sf.saxon.pattern.PatternThatSetsCurrent(result));
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {159, 175, 109, 99, 130})]
		public override net.sf.saxon.pattern.Pattern optimizeForType(int type)
		{
			net.sf.saxon.pattern.Pattern result;
			result = this.wrappedPatternADJ.optimizeForType(type);
			if (result == null)
			{
				return null;
			}
			return this.copyLocationInfo(new net.sf.saxon.pattern.PatternThatSetsCurrent(result));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {159, 184, 108, 103, 98, 104, 98, 104, 
			102, 122, 103, 107, 113, 135, 99, 136, 
			130})]
		public override net.sf.saxon.pattern.Pattern optimizePattern()
		{
			net.sf.saxon.pattern.Pattern result;
			net.sf.saxon.pattern.Pattern pattern;
			net.sf.saxon.pattern.BooleanExpressionPattern replacement;
			net.sf.saxon.expr.LetExpression letExpression;
			result = this.wrappedPatternADJ.optimizePattern();
			pattern = this.pattern;
			replacement = null;
			// A universal result is returned bare, without the current() binding.
			if (result is net.sf.saxon.pattern.UniversalPattern)
			{
				return result;
			}
			if (result is net.sf.saxon.pattern.BooleanExpressionPattern)
			{
				letExpression = new net.sf.saxon.expr.LetExpression();
				// Binds fn:current in slot 0 to the context item so the inner expression can still
				// refer to current() after unwrapping.
				letExpression.setVariableQName(new net.sf.saxon.om.StructuredQName("", "http://www.w3.org/2005/xpath-functions", "current"));
				letExpression.setSlotNumber(0);
				letExpression.setSequence(new net.sf.saxon.expr.ContextItemExpression());
				letExpression.setAction(((net.sf.saxon.pattern.BooleanExpressionPattern) result).getExpression());
				replacement = new net.sf.saxon.pattern.BooleanExpressionPattern(letExpression);
			}
			if (replacement != null)
			{
				this.copyLocationInfo(replacement);
				return replacement;
			}
			// Any other kind of result is discarded and the original, unoptimized pattern is
			// returned.
			return pattern;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void __clinit()
		{
		}
		/// <summary>
		/// Calls PatternADJ.__clinit() before this type is first used.
		/// </summary>
		[HideFromJava]
		static PatternThatSetsCurrentADJ()
		{
			PatternADJ.__clinit();
		}
		
		private net.sf.saxon.pattern.Pattern wrappedPattern;
		/// <summary>
		/// The adjunct for the inner pattern; all three optimize methods delegate to it.
		/// </summary>
		internal PatternADJ wrappedPatternADJ;
	}
}
