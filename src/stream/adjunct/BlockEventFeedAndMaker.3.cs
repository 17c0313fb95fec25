/*
 * Streams an instruction block in which one child is streamed and the others are evaluated around
 * it. The maker records a split index and passes itself to each BlockEventFeed it creates. The
 * feed reads that index to evaluate the earlier children on open, forwards streamed items straight
 * to the result while open, and evaluates the later children on close. Calls must come as open,
 * then any appends, then close, so the output keeps the block's child order.
 */
namespace com.weldelia.stream.adjunct
{
	using Feed					= com.weldelia.stream.feed.Feed;
	using EventFeed				= com.weldelia.stream.feed.EventFeed;
	using EventFeedMaker		= com.weldelia.stream.feed.EventFeedMaker;
	using WatchManager			= com.weldelia.stream.watch.WatchManager;
	using Expression			= net.sf.saxon.expr.Expression;
	using Block					= net.sf.saxon.expr.instruct.Block;
	using Item					= net.sf.saxon.om.Item;
	using SequenceIterator		= net.sf.saxon.om.SequenceIterator;
	using XPathException		= net.sf.saxon.trans.XPathException;


    internal sealed class BlockEventFeedMaker : EventFeedMaker
    {
        private BlockAdjunct	adjunct;
        private Expression		expression;
        /// <summary>
        /// Index of the child that the feed does not evaluate itself, taken from the constructor's
        /// childrenCount argument. With four children and a split index of 1, open evaluates child
        /// 0 and close evaluates children 2 and 3.
        /// </summary>
        internal int			splitIndex;

        internal BlockEventFeedMaker(BlockAdjunct parent, Expression expr, int childrenCount)
        {
            adjunct				= parent;
            expression			= expr;
            splitIndex			= childrenCount;
        }
         
        /// <exception cref="XPathException">If a dynamic error occurs</exception>
        public override Feed makeEventFeed(WatchManager wm, Feed feed, java.util.Stack contextStack)
        {
            EventFeed	itemFeed	= new BlockEventFeed(this, expression, feed, contextStack);
            return itemFeed;
        }
    }


    internal sealed class BlockEventFeed : EventFeed
    {
        internal BlockEventFeed(BlockEventFeedMaker enclosingInstance, Expression expr, Feed feed, java.util.Stack contextStack)
            : base(expr, feed, contextStack)
        {
            this.maker = enclosingInstance;
        }


        /// <exception cref="XPathException">If a dynamic error occurs</exception>
        public override void  open()
        {
            base.open();
            Expression[] children = ((Block) getExpression()).getChildren();
            
            int i;
            // Children below the split index are evaluated in order after the base open, so their
            // items reach the result before any streamed item does.
            for (i = 0; i < this.maker.splitIndex; i++)
            {
                SequenceIterator	kids	= children[i].iterate(getContext());
                while (true)
                {
                    Item	item	= kids.next();
                    if (item == null)
                    {
                        break;
                    }
                    getResult().append(item);
                }

            }
        }


        /// <exception cref="XPathException">If a dynamic error occurs</exception>
        public override void  append(Item item)
        {
            getResult().append(item);
        }


        /// <exception cref="XPathException">If an error is detected</exception>
        public override void  close()
        {
            Expression[] children = ((Block) getExpression()).getChildren();
            
            int i;
            // Starting at splitIndex + 1 skips the split child; if that child is the last one,
            // nothing is evaluated here.
            for (i = maker.splitIndex + 1; i < children.Length; i++)
            {
                SequenceIterator kids = children[i].iterate(getContext());
                
                while (true)
                {
                    Item	item	= kids.next();
                    if (item == null)
                    {
                        break;
                    }
                    getResult().append(item);
                }
            }
            
            // The base close runs last so that the trailing children's items are appended before
            // the feed is closed.
            base.close();
        }
        private BlockEventFeedMaker maker;
    }

}
