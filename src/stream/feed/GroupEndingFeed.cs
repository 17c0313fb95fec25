/*
 * Decides where groups start when each group ends with an item that matches a pattern. A new group
 * starts at the first item, or at the item right after one that matched. The pattern is taken from
 * the grouping key in open. The atBoundary flag carries the previous item's match result to the
 * next call, so calls must come in item order.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.stream.feed;
using com.weldelia.stream.om;
using net.sf.saxon.expr;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using Feed = com.weldelia.stream.feed.Feed;

namespace com.weldelia.stream.feed
{
    public class GroupEndingFeed : GroupingFeed
    {
        private net.sf.saxon.pattern.Pattern pattern;
        /// <summary>
        /// True when the previous item matched the pattern, so the next item opens a group. It
        /// begins true.
        /// </summary>
        private bool atBoundary;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 167, 235, 61, 199 })]
        [Signature("(Lnet/sf/saxon/expr/GroupVariableReference;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public GroupEndingFeed(net.sf.saxon.expr.GroupVariableReference expression, Feed result, java.util.Stack contextStack)
            : base(expression, result, contextStack) {
            atBoundary = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 159, 176, 123, 102 })]
        public override void open() {
            // The cast requires the grouping key to be a PatternSponsor; any other expression
            // fails here.
            pattern = ((net.sf.saxon.pattern.PatternSponsor)getControllingExpression().getGroupingKey()).getPattern();
            base.open();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 159, 130, 99, 112, 120 })]
        protected internal override bool isStartOfNewGroup(bool atStart, net.sf.saxon.expr.XPathContext context) {
            int num = atStart ? 1 : 0;
            // The decision uses the previous item's result before the next line overwrites it with
            // this item's result. Example with items A, B (matches) and C: A starts a group
            // through atStart, B joins it because A did not match, and C starts a new group
            // because B matched.
            int num2 = (num == 0 && !atBoundary) ? 0 : 1;
            atBoundary = pattern.matches(context.getContextItem(), context);
            return num2 != 0;
        }
    }
}
