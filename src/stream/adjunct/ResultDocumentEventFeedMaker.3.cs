/*
 * Supplies the event-based feed for a result-document expression. This maker derives from
 * EventFeedMaker rather than ItemFeedMaker and so overrides makeEventFeed. That method wraps the
 * upstream feed in a ComplexNodeEventFeed built from the stored expression and the caller's
 * context stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using java.util;

namespace com.weldelia.stream.adjunct
{
    [Modifiers(Modifiers.Super)]
    [SourceFile("ResultDocumentAdjunct.java")]
    [EnclosingMethod("com.weldelia.stream.adjunct.ResultDocumentAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [InnerClass(null, default(Modifiers))]
    internal sealed class ResultDocumentEventFeedMaker : EventFeedMaker
    {
        /// <summary>
        /// Adjunct supplied at construction; readonly, so the maker's link to it never changes.
        /// </summary>
        internal readonly ResultDocumentAdjunct outer;
        internal readonly Expression expression;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(30)]
        internal ResultDocumentEventFeedMaker(ResultDocumentAdjunct adjunct, Expression expression)
        {
            outer = adjunct;
            this.expression = expression;
        }

        [LineNumberTable(32)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/EventFeed;")]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override Feed makeEventFeed(WatchManager watchManager, Feed feed, Stack contextStack)
        {
            // The feed created is a ComplexNodeEventFeed, not a type specific to result documents;
            // the stored expression is what makes it handle this instruction.
            return new ComplexNodeEventFeed(expression, feed, contextStack);
        }
    }
}
