using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.value;
namespace com.weldelia.ee.stream.adjunct
{
	using ForEachGroup = net.sf.saxon.expr.instruct.ForEachGroup;
	using StringCollator = net.sf.saxon.lib.StringCollator;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Int64Value = net.sf.saxon.value.Int64Value;
	using XPathException = net.sf.saxon.trans.XPathException;

	/// <summary>
	/// This class allocates grouping keys to groups when group-adjacent is used, and
	/// tests whether the grouping key of the latest item is the same as that of its predecessor
	/// </summary>


	public class GroupAdjacentTester : GroupBoundaryTester
	{

		// To hold the value of the grouping attribute of the current group
		private IList<AtomicMatchKey> currentGroupingComparisonKey;
		private StringCollator collator;
		private AtomicSequence currentGroupingKey;
		private int implicitTimezone;

		/// <summary>
		/// Create a grouping tester for the group-adjacent attribute
		/// </summary>
		/// <param name="expression">the xsl:for-each-group instruction</param>
		public GroupAdjacentTester(ForEachGroup expression, XPathContext context) : base(expression, context)
		{
			collator = expression.getCollation();
			implicitTimezone = context.getImplicitTimezone();
		}

		/// <summary>
		/// Get the grouping key that was computed by {@link #notifyItem}
		/// </summary>
		/// <returns> the grouping key as derived from the latest grouping-key expression</returns>
		public virtual AtomicSequence getCurrentGroupingKey() => this.currentGroupingKey;

		/// <summary>
		/// Method called to test whether there is a group boundary between one item
		/// and the next.
		/// </summary>
		/// <returns>true if there is a group boundary (that is, if the check that the grouping
		/// key remains unchanged has failed)</returns>
		public override bool notifyItem()
		{
			Expression groupKeyExp = ControllingExpression.getGroupingKey();
			// Built afresh for each item, because it becomes the stored key that the next item is
			// compared against.
			IList<AtomicMatchKey> newKey = new List<AtomicMatchKey>(10);
			SequenceIterator iter = groupKeyExp.iterate(LocalContext);
			AtomicArray keyValues = new AtomicArray(iter);
			foreach (AtomicValue val in keyValues)
			{
				// Values are turned into comparable keys under the instruction's collation and the
				// implicit timezone, so values that compare equal in XPath, such as 1 and 1.0,
				// give equal keys.
				newKey.Add(val.getXPathComparable(false, collator, implicitTimezone));
			}
			// For the first item the stored key is null, so it always counts as a boundary and
			// starts the first group.
			bool match = currentGroupingComparisonKey != null && currentGroupingComparisonKey.SequenceEqual(newKey);
			// The key is replaced even when it matches; since matching keys are equal, this
			// changes nothing in later comparisons.
			currentGroupingComparisonKey = newKey;
			if (!match)
			{
				// if this function is called, we have a new value, so remember it
				// otherwise, use the previous value
				currentGroupingKey = keyValues;
			}
			// A sequence key compares element by element in order, so (1,2) and (2,1) are
			// different groups.
			return !match;
		}
	}
}
