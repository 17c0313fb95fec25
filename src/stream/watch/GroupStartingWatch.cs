/*
 * Decides group boundaries for streamed group-starting grouping: an item starts a new group when
 * atStart is set or when it matches the pattern obtained in open.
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
    /// The streaming implementation of the XSLT 2.0 xsl:for-each-group element with group-starting attribute.
    /// </summary>
    public class GroupStartingWatch : GroupingWatch {
        private Pattern pattern;

        [Signature("(Lnet/sf/saxon/expr/GroupVariableReference;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        [LineNumberTable(new byte[] { 159, 170, 105 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GroupStartingWatch(GroupVariableReference expression, Feed @out, Stack contextStack)
            : base(expression, @out, contextStack) {
        }

        [LineNumberTable(new byte[] { 159, 180, 123, 102 })]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void open() {
            // The pattern stays null until open runs, so open must come before any call to
            // isStartOfNewGroup.
            pattern = ((PatternSponsor)getControllingExpression().getGroupingKey()).getPattern();
            base.open();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(53)]
        protected internal override bool isStartOfNewGroup(bool atStart, XPathContext context) {
            // When atStart is true the pattern is not evaluated. For items a (matching), b, c
            // (matching) the calls return true, false, true.
            return atStart || pattern.matches(context.getContextItem(), context);
        }
    }
}
