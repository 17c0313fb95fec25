/*
 * Supplies the streaming feed for a minimax expression. makeItemFeed wraps the given upstream feed
 * in a new MinimaxFeed, built from the expression captured at construction and the caller's
 * context stack. Calls differ only in the upstream feed and stack they pass.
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
    [SourceFile("MinimaxAdjunct.java")]
    [EnclosingMethod("com.weldelia.stream.adjunct.MinimaxAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [InnerClass(null, default(Modifiers))]
    internal sealed class MinimaxFeedMaker : ItemFeedMaker
    {
        internal readonly MinimaxAdjunct outer;
        internal readonly Expression expression;

        [LineNumberTable(17)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MinimaxFeedMaker(MinimaxAdjunct adjunct, Expression expression)
        {
            // Both fields are readonly, so these assignments are the only place the maker's
            // adjunct and expression are set.
            outer = adjunct;
            this.expression = expression;
        }

        [LineNumberTable(19)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
        public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
        {
            // A fresh MinimaxFeed per call, so two calls give two distinct feed objects even for
            // the same upstream feed.
            return new MinimaxFeed(expression, feed, contextStack);
        }
    }
}
