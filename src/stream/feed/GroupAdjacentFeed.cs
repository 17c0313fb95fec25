/*
 * Decides where groups start when items are grouped by adjacent key values in a streamed feed. For
 * each item, isStartOfNewGroup evaluates the grouping key expression in the given context and
 * turns each atomic value into a comparison key with the comparer made in open. A new group starts
 * on the first item or when the list of comparison keys differs from the one kept for the previous
 * group. When a group starts, the raw key values are bound to the key variable's slot and the new
 * comparison keys replace the stored ones. open must run first, because the comparer is null until
 * then.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.stream.feed;
using com.weldelia.stream.om;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Feed = com.weldelia.stream.feed.Feed;

namespace com.weldelia.stream.feed
{
    public class GroupAdjacentFeed : GroupingFeed
    {
        /// <summary>
        /// Comparison keys of the group being built, kept in key order. They are compared with
        /// equals, so both the count and the order of the keys matter. The field stays null until
        /// the first group starts; the short-circuit on atStart keeps equals from being called on
        /// it for the first item.
        /// </summary>
        [Signature("Ljava/util/List<Lnet/sf/saxon/expr/sort/ComparisonKey;>;")]
        private java.util.List currentGroupingComparisonKey;
        /// <summary>
        /// Built in open from the controlling expression and the local context, then reused for
        /// every item's keys.
        /// </summary>
        private net.sf.saxon.expr.sort.AtomicComparer comparer;
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 177, 105 })]
        [Signature("(Lnet/sf/saxon/expr/GroupVariableReference;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public GroupAdjacentFeed(net.sf.saxon.expr.GroupVariableReference expression, Feed result, java.util.Stack contextStack)
            : base(expression, result, contextStack) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 159, 186, 119, 102 })]
        public override void open()
        {
            // The comparer is fetched at open time because it depends on the local context, so it
            // is made after base.open() has created that context, and before any item is appended.
            base.open();
            this.comparer = getControllingExpression().getAtomicComparer(getLocalContext());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
    {   
        159, 127, 99, 108, 102, 102, 137, 110, 100, 130,
        105, 116, 130, 145, 188, 103, 162
    })]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        protected internal override bool isStartOfNewGroup(bool atStart, net.sf.saxon.expr.XPathContext context)
        {
            int num = atStart ? 1 : 0;
            net.sf.saxon.expr.Expression groupingKey = getControllingExpression().getGroupingKey();
            // The first list keeps the atomic values themselves, for binding to the key variable.
            // The second keeps their comparison keys, which decide equality.
            java.util.ArrayList arrayList = new java.util.ArrayList();
            java.util.ArrayList arrayList2 = new java.util.ArrayList();
            net.sf.saxon.om.SequenceIterator sequenceIterator = groupingKey.iterate(context);
            while (true)
            {
                net.sf.saxon.value.AtomicValue atomicValue = (net.sf.saxon.value.AtomicValue)sequenceIterator.next();
                if (atomicValue == null)
                {
                    break;
                }
                ((java.util.List)arrayList).add(atomicValue);
                ((java.util.List)arrayList2).add(comparer.getComparisonKey(atomicValue));
            }
            // Example: the previous group had keys (1, 2) and this item yields (1). The
            // one-element list is not equal to the two-element one, so a new group starts. Two
            // items that both yield an empty key sequence produce equal empty lists and stay in
            // one group.
            if (num != 0 || !currentGroupingComparisonKey.equals(arrayList2))
            {
                // The variable receives the original atomic values, not the comparison keys, so
                // the values seen through it keep their own form.
                context.setLocalVariable(getControllingExpression().getKeyBinding().getLocalSlotNumber(), SequenceExtent.makeSequenceExtent(arrayList));
                currentGroupingComparisonKey = arrayList2;
                return true;
            }
            return false;
        }
    }
}
