/*
 * Decides where groups start when each group begins with an item that matches a pattern. A new
 * group starts at the first item or at any item that matches the pattern read in open. No other
 * state carries from one item to the next.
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
    public class GroupStartingFeed : GroupingFeed
    {
        private net.sf.saxon.pattern.Pattern pattern;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 169, 105 })]
        [Signature("(Lnet/sf/saxon/expr/GroupVariableReference;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public GroupStartingFeed(net.sf.saxon.expr.GroupVariableReference expression, Feed result, java.util.Stack contextStack)
            : base(expression, result, contextStack) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 159, 179, 123, 102 })]
        public override void open() {
            // The cast requires the grouping key to be a PatternSponsor. The pattern is fetched
            // before base.open runs.
            pattern = ((net.sf.saxon.pattern.PatternSponsor)getControllingExpression().getGroupingKey()).getPattern();
            base.open();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(52)]
        protected internal override bool isStartOfNewGroup(bool atStart, net.sf.saxon.expr.XPathContext context) {
            int num = atStart ? 1 : 0;
            // Example with items A, B (matches) and C: A starts a group through atStart, B starts
            // a new one because it matches, and C joins B's group. On the first item the pattern
            // is not evaluated, because of the short-circuit.
            return (num == 0 && !pattern.matches(context.getContextItem(), context)) ? false : true;
        }
    }
}
