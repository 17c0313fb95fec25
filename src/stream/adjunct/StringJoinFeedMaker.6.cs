/*
 * Supplies the streaming feed for a string-join expression. The maker captures its adjunct and
 * expression once. Each makeItemFeed call then returns a new StringJoinFeed over the given
 * upstream feed, sharing the expression and receiving the caller's context stack.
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
    [SourceFile("StringJoinAdjunct.java")]
    [EnclosingMethod("com.weldelia.stream.adjunct.StringJoinAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [InnerClass(null, default(Modifiers))]
    internal sealed class StringJoinFeedMaker : ItemFeedMaker
    {
        /// <summary>
        /// Set only by the constructor from its adjunct argument.
        /// </summary>
        internal readonly StringJoinAdjunct outer;
        internal readonly Expression expression;

        [Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
        [LineNumberTable(19)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
        {
            // A separate StringJoinFeed is made per request, so each upstream feed gets its own
            // instance; the context stack object is passed on as the caller holds it.
            return new StringJoinFeed(expression, feed, contextStack);
        }

        [LineNumberTable(17)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal StringJoinFeedMaker(StringJoinAdjunct adjunct, Expression expression)
        {
            outer = adjunct;
            this.expression = expression;
        }
    }
}
