/*
 * Specializes the base atomic sort comparer, built with the same collator, item type and context,
 * so that any pair of values the base treats as not comparable gets one fixed result.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.value;
using IKVM.Attributes;
using Runtime = IKVM.Runtime;


namespace com.weldelia.expr
{
	[Serializable]
	public class EquivalenceComparer : AtomicSortComparer
	{
		[SpecialName]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void EnsureLoaded()
		{
		}

		protected internal EquivalenceComparer(StringCollator collator, int itemType, XPathContext context) : base(collator, itemType, context)
		{
		}

		/// <summary>
		/// Returns the smallest int value for every such pair, whatever a and b hold.
		/// </summary>
		protected internal override int compareNonComparables(AtomicValue a, AtomicValue b)
		{
			return -2147483648;
		}

		[HideFromJava]
		static EquivalenceComparer()
		{
			__clinit();
		}

		[HideFromJava]
		protected EquivalenceComparer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
