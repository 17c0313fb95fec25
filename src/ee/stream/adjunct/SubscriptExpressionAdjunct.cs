/*
 * Three adjuncts supply feeds for streamed evaluation of a subscript expression, a two- or
 * three-argument subsequence call and a trace expression. When getFeedMaker is asked for argument
 * 0, each adjunct returns itself. Otherwise it hands the request to inherited code. The two
 * filtering adjuncts evaluate their bounds once per filter and share SubsequenceFilter, which
 * places each position before, inside or after an inclusive window. The trace feed passes items
 * and parent-node events through to its result and brackets them with trace listener calls; open
 * must run first because it sets the listener.
 */
using com.weldelia.ee.stream.feed;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct
{
    [Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
    public class SubscriptExpressionAdjunct : FilteringAdjunct, FeedMaker
    {
        [LineNumberTable(14)]
        public SubscriptExpressionAdjunct()
        {
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(18)]
        public override FeedMaker getFeedMaker(int arg)
        {
            // Only argument 0 is handled here; any other argument gets the default feed maker.
            return arg != 0 ? getDefaultFeedMaker(arg) : this;
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 159, 165, 108, 114, 121 })]
        public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
        {
            // The subscript is evaluated once when the filter is built, not once per item.
            SubscriptExpression subscript = (SubscriptExpression)getExpression();
            NumericValue index = (NumericValue)subscript.getSubscriptExpression().evaluateItem(context);
            // Only a whole-number subscript yields a usable position; otherwise -1 is used. With
            // -1 the window is -1..-1, so any position above -1 gets 2. For a subscript of 3.0 the
            // window is 3..3: position 2 gets 0, 3 gets 1 and 4 gets 2.
            int position = index.isWholeNumber() ? (int)index.round(0).longValue() : -1;
            // The same value is passed as first and last, giving a one-position window.
            return new SubsequenceStreamer.SubsequenceFilter(position, position);
        }
    }

    [Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
    public class SubsequenceStreamer : FilteringAdjunct, FeedMaker
    {
        [LineNumberTable(18)]
        public SubsequenceStreamer()
        {
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(22)]
        public override FeedMaker getFeedMaker(int arg)
        {
            // As in the subscript adjunct, only argument 0 is served by this adjunct itself.
            return arg != 0 ? getDefaultFeedMaker(arg) : this;
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 159, 169, 108, 140, 115, 110, 105, 116, 112, 104, 98, 167 })]
        public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
        {
            SystemFunctionCall call = (SystemFunctionCall)getExpression();
            SystemFunction function = (SystemFunction)call.getTargetFunction();
            NumericValue startValue = (NumericValue)call.getArg(1).evaluateItem(context);
            // The start argument is rounded to an integer, so the window's first position comes
            // from the second argument of the call.
            int first = (int)startValue.round(0).longValue();
            int last;
            // With a length argument the window ends at first + length - 1. For start 2 and length
            // 3, last is 4 and positions 2, 3 and 4 fall inside. A length of 0 gives last = first
            // - 1, so no position is inside.
            if (function.getArity() == 3)
            {
                NumericValue lengthValue = (NumericValue)call.getArg(2).evaluateItem(context);
                int length = (int)lengthValue.round(0).longValue();
                last = first + length - 1;
            }
            else
            {
                // Without a length the window is open-ended, so matches never returns 2 for these
                // filters.
                last = int.MaxValue;
            }
            return new SubsequenceFilter(first, last);
        }

        // Holds an inclusive window [first, last] fixed at construction and classifies positions
        // against it without reading the item.
        public class SubsequenceFilter : Object, FilteringFeed.Filter
        {
            [LineNumberTable(new byte[] { 159, 191, 104, 103, 103 })]
            public SubsequenceFilter(int first, int last)
            {
                this.first = first;
                this.last = last;
            }

            [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
            public virtual int matches(Item item, int position)
            {
                if (position < first)
                {
                    return 0;
                }
                if (position <= last)
                {
                    return 1;
                }
                return 2;
            }

            private int first;

            private int last;
        }
    }

    [Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
    public class TraceExprAdjunct : TransmissionAdjunct, FeedMaker
    {
        [LineNumberTable(22)]
        public TraceExprAdjunct()
        {
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(25)]
        public override FeedMaker getFeedMaker(int arg)
        {
            // Unlike the filtering adjuncts, other arguments go to the base class's getFeedMaker.
            return arg != 0 ? base.getFeedMaker(arg) : this;
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(29)]
        public override Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, Feed @out, XPathContext context)
        {
            return new TraceFeed((net.sf.saxon.expr.instruct.TraceExpression)getExpression(), @out, context);
        }

        public static int sequenceNr;

        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        internal class TraceFeed : ItemFeed
        {
            [LineNumberTable(new byte[] { 159, 186, 107 })]
            public TraceFeed(net.sf.saxon.expr.instruct.TraceExpression expr, Feed @out, XPathContext context)
                : base(expr, @out, context)
            {
            }

            [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
            [LineNumberTable(new byte[] { 6, 103, 108, 108, 114, 150 })]
            public override void open(com.weldelia.ee.stream.watch.Terminator parentTerminator)
            {
                // The base open runs before the trace fields are set.
                base.open(parentTerminator);
                net.sf.saxon.expr.instruct.TraceExpression expr = (net.sf.saxon.expr.instruct.TraceExpression)getExpression();
                info = expr.getInstructionInfo();
                // A listener is stored only while the controller is tracing. Otherwise it stays
                // null and every method below only forwards to the result.
                if (getContext().getController().isTracing())
                {
                    listener = getContext().getController().getTraceListener();
                }
            }

            [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
            [Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
            [LineNumberTable(new byte[] { 24, 104, 151, 108, 104, 147 })]
            public override void processItem(Item item)
            {
                if (listener != null)
                {
                    // enter comes before the item goes downstream and leave comes after it, so the
                    // downstream work for the item falls inside the trace bracket.
                    listener.enter(info, getContext());
                }
                getResult().processItem(item);
                if (listener != null)
                {
                    listener.leave(info);
                }
            }

            [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
            [LineNumberTable(new byte[] { 48, 104, 151 })]
            public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, Location locationId)
            {
                if (listener != null)
                {
                    // For a parent node only enter is sent here; the matching leave is sent in
                    // endSelectedParentNode.
                    listener.enter(info, getContext());
                }
                return getResult().startSelectedParentNode(node, locationId);
            }

            [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
            [LineNumberTable(new byte[] { 64, 104, 145, 110 })]
            public override void endSelectedParentNode(Location locationId)
            {
                if (listener != null)
                {
                    // leave is sent before the end event is forwarded, so the listener closes the
                    // bracket ahead of the downstream end.
                    listener.leave(info);
                }
                getResult().endSelectedParentNode(locationId);
            }

            internal net.sf.saxon.trace.InstructionInfo info;

            internal net.sf.saxon.lib.TraceListener listener;
        }
    }
}
