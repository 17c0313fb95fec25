/*
 * Streams a block whose child at the maker's splitIndex supplies items by event. Children before
 * that index are evaluated in full when the feed opens. Items given to append pass straight to the
 * result. Children after the index are evaluated on close. All output goes to one result feed, in
 * order. For example, with three children and splitIndex 1, open emits child 0, append carries
 * child 1, and close emits child 2.
 */
namespace com.weldelia.stream.adjunct
{
    sealed partial class BlockEventFeed : global::com.weldelia.stream.feed.EventFeed
    {
        internal BlockEventFeed(global::com.weldelia.stream.adjunct.BlockEventFeedMaker feedMaker, global::net.sf.saxon.expr.Expression expression, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
            : base(expression, result, contextStack)
        {
            this.feedMaker = feedMaker;
        }

        public override sealed void open()
        {
            base.open();
            global::net.sf.saxon.expr.Expression[] children = ((global::net.sf.saxon.expr.instruct.Block)this.getExpression()).getChildren();
            int i = 0;
            // The loop stops before splitIndex, so the streamed child is never evaluated here.
            while (i < this.feedMaker.splitIndex)
            {
                global::net.sf.saxon.om.SequenceIterator iterator = children[i].iterate(this.getContext());
                global::net.sf.saxon.om.Item next;
                while ((next = iterator.next()) != null)
                {
                    this.getResult().append(next);
                }
                i++;
            }
        }

        public override sealed void append(global::net.sf.saxon.om.Item item)
        {
            this.getResult().append(item);
        }

        public override sealed void close()
        {
            global::net.sf.saxon.expr.Expression[] children = ((global::net.sf.saxon.expr.instruct.Block)this.getExpression()).getChildren();
            // The loop starts one past splitIndex, which skips the streamed child that append has
            // already handled.
            int i = this.feedMaker.splitIndex + 1;
            while (i < children.Length)
            {
                global::net.sf.saxon.om.SequenceIterator iterator = children[i].iterate(this.getContext());
                global::net.sf.saxon.om.Item next;
                while ((next = iterator.next()) != null)
                {
                    this.getResult().append(next);
                }
                i++;
            }
            // The base feed is closed last, so the trailing children's items reach the result
            // before the feed finishes.
            base.close();
        }
    }
}
