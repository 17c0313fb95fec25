/*
 * Builds item feeds for a general comparison. Each call returns a new GeneralComparisonFeed made
 * from the stored expression and integer argument, plus the caller's feed and context stack. The
 * watch manager passed to makeItemFeed is not given to the new feed, unlike event-feed makers that
 * attach it after construction. The expression and argument are fixed at construction, so all
 * feeds from one instance compare against the same expression with the same argument.
 */
namespace com.weldelia.stream.adjunct {
    [global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Super)]
    [global::IKVM.Attributes.InnerClass(null, default(global::IKVM.Attributes.Modifiers))]
    [global::IKVM.Attributes.SourceFile("GeneralComparisonAdjunct.java")]
    [global::IKVM.Attributes.EnclosingMethod("com.weldelia.stream.adjunct.GeneralComparisonAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    sealed class GeneralComparisonFeedMaker : com.weldelia.stream.feed.ItemFeedMaker {
        private readonly global::com.weldelia.stream.adjunct.GeneralComparisonAdjunct adjunct;
        private readonly global::net.sf.saxon.expr.Expression expression;
        /// <summary>
        /// This value is supplied at construction and passed unchanged to every feed this instance
        /// makes; GeneralComparisonFeed decides what it means.
        /// </summary>
        private readonly int argument;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [global::IKVM.Attributes.Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Sta" +
            "ck<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
        [global::IKVM.Attributes.LineNumberTable(20)]
        public global::com.weldelia.stream.feed.ItemFeed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed feed, global::java.util.Stack contextStack)
        {
            // Nothing is cached, so two calls with the same feed and stack return two independent
            // comparison feeds.
            return new global::com.weldelia.stream.feed.GeneralComparisonFeed(this.expression, this.argument, feed, contextStack);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(18)]
        internal GeneralComparisonFeedMaker(global::com.weldelia.stream.adjunct.GeneralComparisonAdjunct adjunct, global::net.sf.saxon.expr.Expression expression, int argument)
        {
            // These fields are assigned once here and read only by makeItemFeed, so every feed
            // this instance makes sees the same expression and argument.
            this.adjunct = adjunct;
            this.expression = expression;
            this.argument = argument;
        }
    }
}
