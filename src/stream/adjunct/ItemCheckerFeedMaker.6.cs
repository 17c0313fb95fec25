/*
 * Builds the streaming feed for an ItemChecker expression. makeItemFeed asks the expression for an
 * item mapping function tied to the context now on top of the stack. It then wraps the upstream
 * feed in an ItemMappingFeed and installs that function on it. The expression is fixed at
 * construction, but the context can differ from call to call.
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
    [SourceFile("ItemCheckerAdjunct.java")]
    [EnclosingMethod("com.weldelia.stream.adjunct.ItemCheckerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [InnerClass(null, default(Modifiers))]
    internal sealed class ItemCheckerFeedMaker : ItemFeedMaker
    {
        internal readonly ItemCheckerAdjunct outer;
        /// <summary>
        /// Must be an ItemChecker at run time; makeItemFeed casts it, so any other expression fails
        /// with an InvalidCastException only when a feed is requested.
        /// </summary>
        internal readonly Expression expression;

        [LineNumberTable(new byte[] { 159, 162, 124, 110, 103 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
        public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
        {
            // peek reads the innermost context without popping it, so the caller's stack is left
            // unchanged; an empty stack makes peek throw EmptyStackException before any feed is
            // built.
            ItemMappingFunction itemMappingFunction = ((ItemChecker)expression).getMappingFunction((XPathContext)contextStack.peek());
            ItemMappingFeed itemMappingFeed = new ItemMappingFeed(expression, feed, contextStack);
            // The function is installed before the feed is returned, so callers only receive a
            // feed that already has its mapping function.
            itemMappingFeed.setItemMappingFunction(itemMappingFunction);
            return itemMappingFeed;
        }

        [LineNumberTable(18)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ItemCheckerFeedMaker(ItemCheckerAdjunct adjunct, Expression expression)
        {
            outer = adjunct;
            this.expression = expression;
        }
    }
}
