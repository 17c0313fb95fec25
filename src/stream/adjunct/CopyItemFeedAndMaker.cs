/*
 * Supplies the streaming item feed for copy-of. The maker stores the expression and, on each
 * request, creates a CopyItemFeed whose result is the feed it was given. Every item appended to
 * that CopyItemFeed is forwarded as is to that result, so this stage adds no buffering or change
 * of its own.
 */
using System.Collections;

namespace com.weldelia.stream.adjunct
{
    /// <summary>
    /// Item feed for copy-of: every incoming item is passed on unchanged.
    /// </summary>
    internal sealed class CopyItemFeed : com.weldelia.stream.feed.ItemFeed
    {
        private readonly CopyItemFeedMaker maker;

        internal CopyItemFeed(CopyItemFeedMaker maker, net.sf.saxon.expr.Expression expression, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(expression, result, contextStack)
        {
            this.maker = maker;
        }

        public override void append(net.sf.saxon.om.Item item)
        {
            // The same item object goes on to the result feed, with no copy made here.
            this.getResult().append(item);
        }
    }

    /// <summary>
    /// Creates the item feed used when copy-of is evaluated in streaming mode.
    /// </summary>
    internal sealed class CopyItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
    {
        private readonly CopyOfAdjunct adjunct;
        private readonly net.sf.saxon.expr.Expression expression;

        internal CopyItemFeedMaker(CopyOfAdjunct adjunct, net.sf.saxon.expr.Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
        {
            // The caller's input feed is passed in as the result, so whatever this feed receives
            // is appended to it.
            return new CopyItemFeed(this, this.expression, input, contextStack);
        }
    }
}
