/*
 * Decides group boundaries for streamed group-ending grouping. An item matching the pattern taken
 * in open ends its group, so the item after it starts a new one. The atBoundary flag carries that
 * match result from one item to the next. open must run first so the pattern is set.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using java.util;
using com.weldelia.stream.feed;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;

namespace com.weldelia.stream.watch
{

    /// <summary>
    /// The streaming implementation of the XSLT 2.0 xsl:for-each-group element with
    /// group-ending attribute.
    /// </summary> 
    public class GroupEndingWatch : GroupingWatch {
        private Pattern pattern;
        private bool atBoundary;

        [LineNumberTable(new byte[] { 159, 168, 235, 61, 199 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("(Lnet/sf/saxon/expr/GroupVariableReference;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public GroupEndingWatch(GroupVariableReference expression, Feed @out, Stack contextStack)
            : base(expression, @out, contextStack) {
            // Starting as true makes the first item begin a group even when atStart is false.
            atBoundary = true;
        }

        [LineNumberTable(new byte[] { 159, 177, 123, 102 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void open() {
            pattern = ((PatternSponsor)getControllingExpression().getGroupingKey()).getPattern();
            base.open();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 159, 130, 131, 112, 120 })]
        protected internal override bool isStartOfNewGroup(bool atStart, XPathContext context) {
            // For items a, b (matching), c the calls return true, false, true, because b's match
            // only takes effect for c.
            bool isStart = atStart || atBoundary;
            atBoundary = pattern.matches(context.getContextItem(), context);
            return isStart;
        }
    }
}
