/*
 * Builds an event feed that forks the incoming stream. Each call wraps the caller's feed, the
 * stored expression and the stack of evaluation contexts in a new ForkingFeed, gives it the stored
 * actions and the caller's watch manager, and returns it. The expression and action array are
 * fixed at construction, so every feed made by one instance gets the same expression and the same
 * array reference.
 */
namespace com.weldelia.stream.adjunct {
    [global::IKVM.Attributes.SourceFile("ForkAdjunct.java")]
    [global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Super)]
    [global::IKVM.Attributes.InnerClass(null, default(global::IKVM.Attributes.Modifiers))]
    [global::IKVM.Attributes.EnclosingMethod("com.weldelia.stream.adjunct.ForkAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    sealed class ForkFeedMaker : com.weldelia.stream.feed.EventFeedMaker
    {
        private readonly global::com.weldelia.stream.adjunct.ForkAdjunct adjunct;
        private readonly global::net.sf.saxon.expr.Expression expression;
        /// <summary>
        /// The array is stored as given and handed to every ForkingFeed this instance makes, so a
        /// change to its elements made before a later call reaches that later feed.
        /// </summary>
        private readonly global::net.sf.saxon.expr.flwor.InvertedExpression[] actions;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [global::IKVM.Attributes.Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Sta" +
            "ck<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/EventFeed;")]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {
            159, 180, 110, 108, 103})]
        public global::com.weldelia.stream.feed.EventFeed makeEventFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed feed, global::java.util.Stack contextStack)
        {
            // A new feed is built on each call, so feeds made by one instance share only the
            // expression and the actions.
            global::com.weldelia.stream.watch.ForkingFeed forkingFeed = new global::com.weldelia.stream.watch.ForkingFeed(expression, feed, contextStack);
            // The actions and watch manager are set before the feed is returned, so the caller
            // never receives a feed without them.
            forkingFeed.setActions(actions);
            forkingFeed.setWatchManager(watchManager);
            return forkingFeed;
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(36)]
        internal ForkFeedMaker(global::com.weldelia.stream.adjunct.ForkAdjunct adjunct, global::net.sf.saxon.expr.Expression expression, global::net.sf.saxon.expr.flwor.InvertedExpression[] actions)
        {
            this.adjunct = adjunct;
            this.expression = expression;
            this.actions = actions;
        }
    }
}
