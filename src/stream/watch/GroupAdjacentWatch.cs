/*
 * Decides group boundaries for streamed group-adjacent grouping. For each item it evaluates the
 * grouping key and turns every atomic value into a comparison key with the comparer fetched in
 * open. It starts a new group when that list of keys differs from the one stored for the current
 * group. On a new group it also binds the raw key values to the key variable's local slot. open
 * must run before isStartOfNewGroup, since the comparer is set there.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using java.util;
using com.weldelia.stream.feed;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.stream.watch
{

    /// <summary>
    /// The streaming implementation of the XSLT 2.0 xsl:for-each-group element with
    /// group-adjacent attribute.
    /// </summary>
    public class GroupAdjacentWatch : GroupingWatch {
        /// <summary>
        /// Holds the comparison keys of the current group and is replaced only when a new group
        /// starts.
        /// </summary>
        [Signature("Ljava/util/List<Lnet/sf/saxon/expr/sort/ComparisonKey;>;")]
        private List currentGroupingComparisonKey;
        private AtomicComparer comparer;

        [LineNumberTable(new byte[] { 159, 178, 105 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("(Lnet/sf/saxon/expr/GroupVariableReference;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public GroupAdjacentWatch(GroupVariableReference expression, Feed @out, Stack contextStack)
            : base(expression, @out, contextStack) {
        }

        [LineNumberTable(new byte[] { 159, 187, 119, 102 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void open() {
            // The comparer is taken from the local context before base.open runs.
            comparer = getControllingExpression().getAtomicComparer(getLocalContext());
            base.open();
        }

        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 127, 131, 108, 102, 102, 137, 110, 100, 130, 105, 116, 130, 145, 188, 103, 162 })]
        protected internal override bool isStartOfNewGroup(bool atStart, XPathContext context) {
            Expression groupingKey = getControllingExpression().getGroupingKey();
            ArrayList keyValues = new ArrayList();
            ArrayList comparisonKeys = new ArrayList();
            SequenceIterator iterator = groupingKey.iterate(context);
            while (true) {
                AtomicValue value = (AtomicValue)iterator.next();
                if (value == null) {
                    break;
                }
                keyValues.add(value);
                // Comparison keys rather than raw values are compared, so values the comparer
                // treats as equal keep the same group.
                comparisonKeys.add(comparer.getComparisonKey(value));
            }
            // The lists compare element by element. Keys (1, 2) followed by (1, 2) continue a
            // group, while (1) followed by (1, 2) starts a new one. atStart forces a new group
            // without any comparison.
            if (atStart || !currentGroupingComparisonKey.equals(comparisonKeys)) {
                // The original atomic values, not the comparison keys, are bound, so the key
                // variable yields the key as evaluated.
                context.setLocalVariable(getControllingExpression().getKeyBinding().getLocalSlotNumber(), SequenceExtent.makeSequenceExtent(keyValues));
                currentGroupingComparisonKey = comparisonKeys;
                return true;
            }
            return false;
        }
    }
}
