/*
 * Supplies the streaming feed for an iterate expression. Each makeItemFeed call wraps the given
 * upstream feed in a new IterateFeed, built from the stored expression and the caller's context
 * stack. The maker keeps both its adjunct and its expression for its whole life.
 */
using System.Runtime.CompilerServices;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using java.util;

namespace com.weldelia.stream.adjunct
{
    [Modifiers(Modifiers.Super)]
    [SourceFile("IterateAdjunct.java")]
    [EnclosingMethod("com.weldelia.stream.adjunct.IterateAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [InnerClass(null, default(Modifiers))]
    internal sealed class IterateFeedMaker : ItemFeedMaker
    {
        /// <summary>
        /// Adjunct passed to the constructor; readonly, so it is fixed once the maker exists.
        /// </summary>
        internal readonly IterateAdjunct outer;
        internal readonly Expression expression;

        [Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(90)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
        {
            // Each call creates a separate IterateFeed, and the context stack goes to it as the
            // same object the caller holds.
            return new IterateFeed(expression, feed, contextStack);
        }

        [LineNumberTable(88)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IterateFeedMaker(IterateAdjunct adjunct, Expression expression)
        {
            outer = adjunct;
            this.expression = expression;
        }
    }
}
