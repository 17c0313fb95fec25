/*
 * Streams a Block of child expressions around one child at splitIndex. BlockEventFeed evaluates
 * the children before splitIndex in open() and the children after it in close(), appending all
 * their items to the downstream feed, while items reaching append are forwarded unchanged. The
 * child at splitIndex is evaluated by neither loop. BlockEventFeedMaker stores splitIndex and
 * creates a new feed per call, which reads it through its maker reference.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.expr.instruct;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using java.util;

    internal sealed partial class BlockEventFeed : EventFeed
    {
        public override void append(Item item)
        {
            this.getResult().append(item);
        }

        public override void open()
        {
            // The base feed is opened before the leading children emit any items downstream.
            base.open();
            Expression[] expressionArray = ((Block) this.getExpression()).getChildren();
            // Example: with five children and splitIndex 2, children 0 and 1 are evaluated here
            // and child 2 is skipped; with splitIndex 0 nothing runs.
            for (int i = 0; i < this.maker.splitIndex; i++)
            {
                Item item;
                SequenceIterator iterator = expressionArray[i].iterate(this.getContext());
                while ((item = iterator.next()) != null)
                {
                    this.getResult().append(item);
                }
            }
        }

        internal BlockEventFeed(BlockEventFeedMaker maker, Expression expression, Feed result, Stack contextStack) : base(expression, result, contextStack)
        {
            this.maker = maker;
        }

        public override void close()
        {
            Expression[] expressionArray = ((Block) this.getExpression()).getChildren();
            // Continuing the example, children 3 and 4 are evaluated here; if splitIndex is the
            // last index the loop does nothing.
            for (int i = this.maker.splitIndex + 1; i < expressionArray.Length; i++)
            {
                Item item;
                SequenceIterator iterator = expressionArray[i].iterate(this.getContext());
                while ((item = iterator.next()) != null)
                {
                    this.getResult().append(item);
                }
            }
            // Closing the base feed last puts the trailing children's items before the close.
            base.close();
        }
    }

    internal sealed partial class BlockEventFeedMaker : EventFeedMaker
    {
        public override Feed makeEventFeed(WatchManager watchManager, Feed result, Stack contextStack) => 
            new BlockEventFeed(this, this.expression, result, contextStack);

        internal BlockEventFeedMaker(BlockAdjunct adjunct, Expression expression, int splitIndex)
        {
            this.adjunct = adjunct;
            this.expression = expression;
            this.splitIndex = splitIndex;
        }
    }
}
