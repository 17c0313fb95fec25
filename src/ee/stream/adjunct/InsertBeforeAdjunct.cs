/*
 * Streams an insert-before call through one of its arguments. The index of the operand whose sweep
 * is consuming is worked out once and cached, and makeItemFeed uses it to pick a feed. When the
 * input sequence (argument 0) is streamed, InsertBeforeFeed1 counts the streamed items and
 * evaluates the inserted items (argument 2) at the insertion point. When argument 2 is streamed,
 * InsertBeforeFeed3 emits the leading items of argument 0 in open, passes the streamed items
 * through, and emits the rest of argument 0 in close. Any other index falls back to the default
 * feed maker for that argument.
 */
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using Feed = com.weldelia.ee.stream.feed.Feed;

namespace com.weldelia.ee.stream.adjunct
{
    /// <summary>
    /// The class provides static analysis and evaluation methods for the insert-before function,
    /// where function arguments are the input sequence, the insertion position, and the
    /// sequence of items to be inserted
    /// </summary>
    public class InsertBeforeAdjunct : TransmissionAdjunct, FeedMaker
    {
        public InsertBeforeAdjunct()
        {
            // -1 marks the consuming-argument index as not yet computed; computeConsumingArg fills
            // it on first use.
            consumingArg = -1;
        }

        private int consumingArg;

        /// <summary>
        /// Scans the operands in order and keeps the index of the last one whose sweep is
        /// CONSUMING; the guard on -1 makes later calls reuse the cached value instead of scanning
        /// again.
        /// </summary>
        private void computeConsumingArg(Expression expr)
        {
            if (consumingArg == -1)
            {
                int i = 0;
                int consuming = 0;
                java.util.Iterator operands = expr.operands().iterator();
                while (operands.hasNext())
                {
                    Operand o = (Operand) operands.next();
                    if (o.getChildExpression().getSweep() == Sweep.CONSUMING)
                    {
                        consuming = i;
                    }
                    i++;
                }
                consumingArg = consuming;
                if (consumingArg == -1)
                {
                    string s = "No consuming subexpression found";
                    throw new XPathException(s);
                }
            }
        }

        public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            computeConsumingArg(getExpression());
            // Index 0 means the input sequence is streamed and index 2 the inserted sequence;
            // other indexes, such as the position argument, go to the default feed maker for that
            // argument.
            switch (consumingArg)
            {
                case 0:
                    return new InsertBeforeAdjunct.InsertBeforeFeed1((SystemFunctionCall) getExpression(), @out, context);
                case 2:
                    return new InsertBeforeAdjunct.InsertBeforeFeed3((SystemFunctionCall) getExpression(), @out, context);
                default:
                    return getDefaultFeedMaker(consumingArg).makeItemFeed(watchManager, @out, context);
            }
        }

        public override WatchMaker getWatchMaker(bool forGrouping)
        {
            // The bool is turned into an int and back, so base receives forGrouping unchanged; the
            // operand scan runs here as well as in makeItemFeed, whichever is called first.
            int num1 = forGrouping ? 1 : 0;
            computeConsumingArg(getExpression());
            return base.getWatchMaker(num1 != 0);
        }

        internal sealed class InsertBeforeFeed3 : ItemFeed
        {
            public InsertBeforeFeed3(SystemFunctionCall expression, Feed output, XPathContext context)
                : base(expression, output, context)
            {
            }

            /// <summary>
            /// Iterator over argument 0, left just after the items emitted in open; it is null once
            /// argument 0 has run out.
            /// </summary>
            private SequenceIterator arg0iter;

            public override void open(Terminator parentTerminator)
            {
                base.open(parentTerminator);
                SystemFunctionCall call = (SystemFunctionCall) getExpression();
                // The position is read as a long and cast to int. Items 1 to i-1 of argument 0 are
                // emitted before any streamed item arrives: for position 3 the loop emits two
                // items, and for position 1 or less it emits none.
                int i = (int) ((NumericValue) call.getArg(1).evaluateItem(getContext())).longValue();
                arg0iter = call.getArg(0).iterate(getContext());
                int j = 1;
                while (j < i)
                {
                    Item item = arg0iter.next();
                    if (item == null)
                    {
                        // Running out early, with a position past the end of argument 0, nulls the
                        // iterator so close adds nothing more and the streamed items follow all of
                        // argument 0.
                        arg0iter = null;
                        break;
                    }
                    getResult().processItem(item);
                    j++;
                }
            }

            public override void processItem(Item item)
            {
                // Streamed items are the inserted ones and go straight through, between the
                // leading and trailing parts of argument 0.
                getResult().processItem(item);
            }

            public override void close()
            {
                Feed feed = getResult();
                if (arg0iter != null)
                {
                    // Emits what remains of argument 0 after the inserted items, before the feed
                    // closes.
                    for (; ;)
                    {
                        Item i = arg0iter.next();
                        if (i == null)
                        {
                            break;
                        }
                        feed.processItem(i);
                    }
                }
                base.close();
            }

            public override Receiver startSelectedParentNode(FleetingParentNode parent, Location location)
            {
                return getResult().startSelectedParentNode(parent, location);
            }

            public override void endSelectedParentNode(Location location)
            {
                getResult().endSelectedParentNode(location);
            }
        }

        internal sealed class InsertBeforeFeed1 : ItemFeed
        {
            /// <summary>
            /// Evaluates argument 2 fully and sends all its items to the result at the current
            /// point of the stream.
            /// </summary>
            private void doInsertion()
            {
                SystemFunctionCall call = (SystemFunctionCall) getExpression();
                SequenceIterator i = call.getArg(2).iterate(getContext());
                processItems(i, getResult());
            }

            public InsertBeforeFeed1(SystemFunctionCall expression, Feed output, XPathContext context)
                : base(expression, output, context)
            {
            }

            /// <summary>
            /// position is the 1-based index of the last streamed item or parent node seen;
            /// insertPosition is argument 1 cast to int.
            /// </summary>
            internal int position;
            internal int insertPosition;

            public override void open(Terminator parentTerminator)
            {
                base.open(parentTerminator);
                SystemFunctionCall call = (SystemFunctionCall) getExpression();
                position = 0;
                insertPosition = (int) ((NumericValue) call.getArg(1).evaluateItem(getContext())).longValue();
                // A position of 0 or less inserts before the first item; because position only
                // grows from 1, the later checks never match again.
                if (insertPosition <= 0)
                    doInsertion();
            }

            public override void processItem(Item item)
            {
                int i;
                // Insertion comes just before the item whose position equals insertPosition: with
                // insertPosition 2, the first item passes, then argument 2 is emitted, then the
                // second item.
                this.position = i = this.position + 1;
                if (i == this.insertPosition)
                    this.doInsertion();
                this.getResult().processItem(item);
            }

            public override void close()
            {
                // Counting one past the last item catches positions beyond the end: with 3 items
                // and insertPosition 10, position becomes 4 and the insertion is appended. If
                // insertion happened earlier, insertPosition is below this count, so argument 2 is
                // emitted exactly once in every case; an empty input with position 1 also inserts
                // here.
                int num = this.position + 1;
                this.position = num;
                if (num <= this.insertPosition)
                    this.doInsertion();
                this.getResult().close();
            }

            public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
            {
                int i;
                // A selected parent node counts as one item of the sequence, so the insertion can
                // also come just before it.
                this.position = i = this.position + 1;
                if (i == this.insertPosition)
                    this.doInsertion();
                return this.getResult().startSelectedParentNode(node, locationId);
            }

            public override void endSelectedParentNode(Location locationId)
            {
                // End events do not advance the position; only starts are counted.
                getResult().endSelectedParentNode(locationId);
            }
        }
    }
}
