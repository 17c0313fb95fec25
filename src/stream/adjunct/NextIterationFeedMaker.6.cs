/*
 * Supplies the streaming feed for a next-iteration expression. It holds an adjunct, an expression
 * and an integer argument, all given at construction. Each makeItemFeed call builds a new
 * NextIterationFeed over the given upstream feed and context stack, passing the same expression
 * and argument every time.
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
    [SourceFile("NextIterationAdjunct.java")]
    [EnclosingMethod("com.weldelia.stream.adjunct.NextIterationAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [InnerClass(null, default(Modifiers))]
    internal sealed class NextIterationFeedMaker : ItemFeedMaker
    {
        internal readonly NextIterationAdjunct outer;
        internal readonly Expression expression;
        /// <summary>
        /// Fixed at construction and handed unchanged to every NextIterationFeed this maker
        /// creates; no range is checked here.
        /// </summary>
        internal readonly int argument;

        [LineNumberTable(20)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
        public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
        {
            // The order expression, feed, contextStack, argument must match the NextIterationFeed
            // constructor; the argument is the only value that varies between makers of this type.
            return new NextIterationFeed(expression, feed, contextStack, argument);
        }

        [LineNumberTable(18)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal NextIterationFeedMaker(NextIterationAdjunct adjunct, Expression expression, int argument)
        {
            outer = adjunct;
            this.expression = expression;
            this.argument = argument;
        }
    }
}
