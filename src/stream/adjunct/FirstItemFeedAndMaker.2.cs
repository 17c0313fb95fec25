using System.Collections;

namespace com.weldelia.stream.adjunct
{
    /// <summary>
    /// Creates the item feed used when a first-item expression is evaluated in streaming mode.
    /// </summary>
    internal sealed class FirstItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
    {
        private readonly FirstItemExpressionAdjunct adjunct;
        private readonly net.sf.saxon.expr.FirstItemExpression expression;

        internal FirstItemFeedMaker(FirstItemExpressionAdjunct adjunct, net.sf.saxon.expr.FirstItemExpression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        /// <summary>
        /// The maker keeps the FirstItemExpression type, and the feed accepts it as a plain
        /// Expression.
        /// </summary>
        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
        {
            return new FirstItemFeed(this, this.expression, input, contextStack);
        }
    }

    /// <summary>
    /// Item feed that passes on only the first item it receives; the count restarts on close.
    /// </summary>
    internal sealed class FirstItemFeed : com.weldelia.stream.feed.ItemFeed
    {
        private readonly FirstItemFeedMaker maker;
        private int position;

        internal FirstItemFeed(FirstItemFeedMaker maker, net.sf.saxon.expr.Expression expression, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(expression, result, contextStack)
        {
            this.maker = maker;
            this.position = 0;
        }

        public override void append(net.sf.saxon.om.Item item)
        {
            // Post-increment compares the old value, so only the item that arrives while position
            // is 0 passes on. Every later item is read and dropped without any output.
            if (this.position++ == 0)
            {
                this.getResult().append(item);
            }
        }

        public override void close()
        {
            base.close();
            // Reset after base.close so that a reused feed passes the first item of its next
            // sequence. If the reset were omitted, every later sequence would produce nothing.
            this.position = 0;
        }
    }
}
