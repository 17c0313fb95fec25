/*
 * Supplies the streaming feed for a sum expression. makeItemFeed wraps whichever upstream feed it
 * is given in a new SumFeed, built from the expression stored at construction and the caller's
 * context stack. The maker itself holds only its two readonly fields.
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
    [SourceFile("SumAdjunct.java")]
    [EnclosingMethod("com.weldelia.stream.adjunct.SumAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [InnerClass(null, default(Modifiers))]
    internal sealed class SumFeedMaker : ItemFeedMaker
    {
        internal readonly SumAdjunct outer;
        /// <summary>
        /// The expression every SumFeed from this maker is built with; readonly after construction.
        /// </summary>
        internal readonly Expression expression;

        [LineNumberTable(20)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
        public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
        {
            // Each call returns a fresh SumFeed, so separate requests never get back the same feed
            // object.
            return new SumFeed(expression, feed, contextStack);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(18)]
        internal SumFeedMaker(SumAdjunct adjunct, Expression expression)
        {
            outer = adjunct;
            this.expression = expression;
        }
    }
}
