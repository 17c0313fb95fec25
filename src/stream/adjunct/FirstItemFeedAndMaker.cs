/*
 * Keeps only the first item of a streamed sequence: the maker builds a FirstItemFeed, which
 * forwards the first appended item to its result and drops the rest until the feed is closed.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using ItemFeed = com.weldelia.stream.feed.ItemFeed;

namespace com.weldelia.stream.adjunct
{
    internal sealed class FirstItemFeedMaker : ItemFeedMaker
    {
        private readonly FirstItemExpressionAdjunct adjunct;
        private readonly FirstItemExpression expression;

        internal FirstItemFeedMaker(FirstItemExpressionAdjunct adjunct, FirstItemExpression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override Feed makeItemFeed(WatchManager watchManager, Feed output, Stack context)
        {
            return new FirstItemFeed(this, expression, output, context);
        }
    }

    internal sealed class FirstItemFeed : ItemFeed
    {
        private readonly FirstItemFeedMaker maker;
        private int position;

        internal FirstItemFeed(FirstItemFeedMaker maker, Expression expr, Feed output, Stack context)
            : base(expr, output, context)
        {
            this.maker = maker;
            position = 0;
        }

        public override void append(Item item)
        {
            // The post-increment tests the old count, so for items a, b, c the counts seen are 0,
            // 1, 2 and only a passes.
            if (position++ == 0) {
                getResult().append(item);
            }
        }

        public override void close()
        {
            base.close();
            // Resetting after the base close lets a reused feed forward a first item again when
            // the next sequence starts.
            position = 0;
        }
    }
}
