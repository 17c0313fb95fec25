/*
 * Streams a call that splices one sequence into another, choosing the feed by which argument
 * consumes the streamed input. makeItemFeed asks findConsumingArg for that argument index and
 * caches it in consumingArg. Index 0 yields InsertBeforeFeed1, which counts the streamed items and
 * injects the argument-2 items at the position given by argument 1. Index 2 yields
 * InsertBeforeFeed3, where the streamed items are the ones being inserted and argument 0 is read
 * with an ordinary iterator around them. Any other index falls back to the default feed maker for
 * that argument.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using Enum = java.lang.Enum;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct {
    [Implements(new string[]{ "com.weldelia.ee.stream.feed.FeedMaker"})]
    public class InsertBeforeStreamer : TransmissionAdjunct, FeedMaker{
        // Index of the argument that consumes the streamed input. It starts at -1 and is
        // recomputed by findConsumingArg, which is handed the previous value, each time a watch
        // maker or item feed is requested.
        private int consumingArg;

        [LineNumberTable(new byte[]{159, 166, 136})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InsertBeforeStreamer(){
            this.consumingArg = -1;
        }

        [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[]{159, 132, 98, 119})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override WatchMaker getWatchMaker(bool forGrouping)
        {
            // Recomputed here as well as in makeItemFeed, so whichever of the two runs first sets
            // the field.
            this.consumingArg = StreamingAdjunct.findConsumingArg(this.getExpression(), this.consumingArg);
            return base.getWatchMaker(forGrouping);
        }

        [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[]{159, 188, 119, 151, 149, 149})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            this.consumingArg = StreamingAdjunct.findConsumingArg(this.getExpression(), this.consumingArg);
            // Index 0 means the streamed items form the sequence being inserted into, and index 2
            // means they are the inserted items. Any other index, including 1, uses the generic
            // feed maker for that argument.
            switch (this.consumingArg)
            {
                case 0:
                    return new InsertBeforeStreamer.InsertBeforeFeed1((SystemFunctionCall) this.getExpression(), @out, context);
                case 2:
                    return new InsertBeforeStreamer.InsertBeforeFeed3((SystemFunctionCall) this.getExpression(), @out, context);
                default:
                    return this.getDefaultFeedMaker(this.consumingArg).makeItemFeed(watchManager, @out, context);
            }
        }

        [Modifiers(Modifiers.Synthetic | Modifiers.Static)]
        [LineNumberTable(new byte[]{159, 166, 136})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void __clinit()
        {
        }

        [HideFromJava]
        static InsertBeforeStreamer(){
            StreamingAdjunct.__clinit();
        }

        // Used when argument 0 is streamed. It counts the items that pass through and splices in
        // the argument-2 items just before the item whose 1-based position equals argument 1.
        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        internal class InsertBeforeFeed1 : ItemFeed{
            /// <summary>
            /// 1-based count of the items and selected parent nodes seen so far. close adds one
            /// more so that a position past the end can be detected.
            /// </summary>
            internal int position;
            internal int insertPosition;

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(new byte[]{54, 108, 115, 110})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void doInsertion(){
                // Argument 2 is evaluated in the feed's context only at this point, and its items
                // are pushed straight to the result. They therefore land between the streamed
                // items already forwarded and the next one.
                SystemFunctionCall systemFunctionCall = (SystemFunctionCall) this.getExpression();
                ItemFeed.processItems(systemFunctionCall.getArg(2).iterate(this.getContext()), this.getResult());
            }

            [LineNumberTable(17)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public InsertBeforeFeed1(SystemFunctionCall systemFunctionCall, Feed @out, XPathContext context)
                : base(systemFunctionCall, @out, context)
            {
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(new byte[]{29, 103, 108, 127, 4, 105, 136})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void open(Terminator terminator){
                base.open(terminator);
                SystemFunctionCall systemFunctionCall = (SystemFunctionCall) this.getExpression();
                this.position = 0;
                // Argument 1 is read once per open and narrowed to int. A value of 0 or less is
                // handled here: the insertion comes before any streamed item, and because position
                // only grows from 1, no later check fires again.
                this.insertPosition = (int) ((NumericValue) systemFunctionCall.getArg(1).evaluateItem(this.getContext())).longValue();
                if (this.insertPosition > 0)
                    return;
                this.doInsertion();
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(new byte[]{47, 123, 134, 110})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void processItem(Item item){
                ++this.position;
                // Insertion comes before forwarding. For example, with argument 1 = 3 and items
                // a,b,c,d, the output is a, b, the inserted items, then c, d.
                if (this.position == this.insertPosition)
                    this.doInsertion();
                this.getResult().processItem(item);
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(new byte[]{66, 123, 134, 109})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void close(){
                // Past the end, position is count+1. If argument 1 is at least that (2 items,
                // argument 1 = 5, position 3 <= 5), the inserted items go last. If an earlier item
                // already matched (argument 1 = 2, position 3), the test fails and nothing is
                // inserted twice.
                ++this.position;
                if (this.position <= this.insertPosition)
                    this.doInsertion();
                this.getResult().close();
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(new byte[]{87, 123, 134})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override Receiver startSelectedParentNode(FleetingParentNode fleetingParentNode, Location locationId){
                // A selected parent node counts as one item, so the insertion can come before it
                // just as it comes before any other item.
                ++this.position;
                if (this.position == this.insertPosition)
                    this.doInsertion();
                return this.getResult().startSelectedParentNode(fleetingParentNode, locationId);
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(103)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void endSelectedParentNode(Location locationId){
                // The end of a parent node does not advance position, because only its start was
                // counted.
                this.getResult().endSelectedParentNode(locationId);
            }
        }

        // Used when argument 2 is streamed. The streamed items are the inserted ones, and argument
        // 0 is read through an iterator and split around them.
        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        internal class InsertBeforeFeed3 : ItemFeed{
            /// <summary>
            /// Iterator over argument 0, left just after the items emitted in open. It is set to
            /// null when argument 0 ran out there.
            /// </summary>
            private SequenceIterator arg0iter;

            [LineNumberTable(116)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public InsertBeforeFeed3(SystemFunctionCall systemFunctionCall, Feed @out, XPathContext context)
                : base(systemFunctionCall, @out, context)
            {
            }

            [LineNumberTable(new byte[]{160, 64, 103, 108, 126, 120, 102, 108, 99, 103, 130, 236, 58, 230, 72})]
            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void open(Terminator terminator)
            {
                base.open(terminator);
                SystemFunctionCall systemFunctionCall = (SystemFunctionCall) this.getExpression();
                int insertPosition = (int) ((NumericValue) systemFunctionCall.getArg(1).evaluateItem(this.getContext())).longValue();
                this.arg0iter = systemFunctionCall.getArg(0).iterate(this.getContext());
                // Emits the first (argument 1 - 1) items of argument 0 before any streamed item
                // arrives. For example, argument 1 = 3 emits two items, and a value of 1 or less
                // emits none.
                int position = 1;
                while (position < insertPosition)
                {
                    Item item = this.arg0iter.next();
                    if (item == null)
                    {
                        // Argument 0 had fewer items than the insertion point, so it is used up
                        // and the streamed items will follow all of it.
                        this.arg0iter = null;
                        break;
                    }
                    this.getResult().processItem(item);
                    ++position;
                }
            }

            [LineNumberTable(new byte[]{160, 88, 110})]
            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void processItem(Item item){
                // Streamed items pass straight through and land after the head of argument 0 that
                // open wrote.
                this.getResult().processItem(item);
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(new byte[]{160, 98, 113, 104})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void close(){
                // Writes the rest of argument 0 after the last streamed item, then closes through
                // the base class.
                ItemFeed.processItems(this.arg0iter, this.getResult());
                base.close();
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(231)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override Receiver startSelectedParentNode(FleetingParentNode fleetingParentNode, Location locationId){
                return this.getResult().startSelectedParentNode(fleetingParentNode, locationId);
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(new byte[]{160, 130, 110})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void endSelectedParentNode(Location locationId){
                this.getResult().endSelectedParentNode(locationId);
            }
        }
    }
}
