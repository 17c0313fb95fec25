/*
 * Supplies the streaming feed for a with-param expression. The maker stores its adjunct and
 * expression when constructed. Each makeItemFeed call then wraps the given upstream feed in a new
 * WithParamFeed, using that expression and the caller's context stack.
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
    [SourceFile("WithParamAdjunct.java")]
    [EnclosingMethod("com.weldelia.stream.adjunct.WithParamAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [InnerClass(null, default(Modifiers))]
    internal sealed class WithParamFeedMaker : ItemFeedMaker
    {
        internal readonly WithParamAdjunct outer;
        /// <summary>
        /// The expression shared by every WithParamFeed this maker creates; it cannot be replaced
        /// after construction.
        /// </summary>
        internal readonly Expression expression;

        [LineNumberTable(20)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
        {
            // A new WithParamFeed per call; the upstream feed and context stack come from the
            // caller, and only the expression comes from this maker.
            return new WithParamFeed(expression, feed, contextStack);
        }

        [LineNumberTable(18)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal WithParamFeedMaker(WithParamAdjunct adjunct, Expression expression)
        {
            outer = adjunct;
            this.expression = expression;
        }
    }
}
