/*
 * Builds watches for expressions that inspect the items of a single consuming operand.
 * getWatchMaker picks the first operand that shares the focus and has a consuming sweep. If that
 * operand's posture is not incremental, it offers no watch maker. Otherwise
 * getInspectionWatchMaker turns the operand's expression into a streaming pattern when possible,
 * giving a PatternWatchMaker that wraps a Trigger. If no pattern is possible, it builds a separate
 * adjunct for the expression and wraps that adjunct's watch maker in a NestedWatchMaker. In both
 * cases, each watch gets a fresh feed from this adjunct's feed maker for operand 0, and that feed
 * writes to the given output.
 */
using IKVM.Attributes;
using ikvm.@internal;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.stream.adjunct
{
    public abstract class InspectionAdjunct : StreamingAdjunct
    {
        [LineNumberTable((ushort) 18)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InspectionAdjunct()
        {
        }

        [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal WatchMaker getInspectionWatchMaker(Expression parent, Expression select, bool forGrouping)
        {
            // When the select expression converts to a pattern, matching nodes are fed directly.
            // Otherwise a full adjunct is built for it and its own watch is nested.
            Pattern fromExpression = Streamability.toStreamingPattern(select, this.getConfiguration());
            // The feed maker is fetched once and shared by every watch the returned maker creates.
            // Each watch still gets its own new feed from it.
            FeedMaker feedMaker = this.getFeedMaker(0);
            if (fromExpression != null)
                return new InspectionAdjunct.PatternWatchMaker(feedMaker, fromExpression);
            WatchMaker watchMaker = StreamingAdjunct.makeStreamingAdjunct(this.getConfiguration(), select).getWatchMaker(forGrouping);
            if (watchMaker == null)
            {
                // Without a watch the select expression cannot be streamed, so the error names the
                // expression.
                throw new XPathException("No watch found for " + select.toShortString());
            }
            return new InspectionAdjunct.NestedWatchMaker(feedMaker, watchMaker);
        }

        [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
        private static Trigger makePatternTrigger(FeedMaker feedMaker, Pattern pattern, WatchManager watchManager, Feed @out, XPathContext context)
        {
            // The new feed writes to out, and the trigger passes the nodes that match the pattern
            // into that feed.
            Feed feed = feedMaker.makeItemFeed(watchManager, @out, context);
            return new Trigger(pattern, feed, context);
        }

        [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
        private static Trigger makeNestedTrigger(FeedMaker feedMaker, WatchMaker watchMaker, WatchManager watchManager, Feed @out, XPathContext context)
        {
            // The inspection feed becomes the output of the inner watch, so items selected by the
            // nested expression flow through this feed into out.
            Feed feed = feedMaker.makeItemFeed(watchManager, @out, context);
            return watchMaker.makeWatch(watchManager, feed, context);
        }

        [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[]{159, 137, 130, 98, 127, 6, 114, 98, 130, 98, 99, 144, 104, 110, 146})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override WatchMaker getWatchMaker(bool forGrouping){
            Operand consumingOperand = null;
            java.util.Iterator iterator = this.getExpression().operands().iterator();
            Operand operand;
            // Picks the first operand that has the same focus and whose sweep is Sweep.CONSUMING.
            // Exactly one such operand is required.
            while (iterator.hasNext())
            {
                operand = (Operand) iterator.next();
                if (operand.hasSameFocus() && Streamability.getSweep(operand.getChildExpression()) == Sweep.CONSUMING)
                {
                    consumingOperand = operand;
                    break;
                }
            }
            if (consumingOperand == null)
            {
                // Reached when no same-focus operand has a consuming sweep.
                throw new XPathException("No consuming operand found");
            }
            Expression childExpression = consumingOperand.getChildExpression();
            // A non-incremental posture gives null, so no watch maker is offered for this
            // expression.
            if (!Streamability.getPosture(childExpression).isIncremental())
                return null;
            return this.getInspectionWatchMaker(this.getExpression(), childExpression, forGrouping);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal static void __clinit()
        {}

        [HideFromJava]
        static InspectionAdjunct(){
            StreamingAdjunct.__clinit();
        }

        [SpecialName]
        private sealed class PatternWatchMaker : WatchMaker
        {
            private readonly FeedMaker feedMaker;
            private readonly Pattern pattern;

            internal PatternWatchMaker(FeedMaker feedMaker, Pattern pattern)
            {
                this.feedMaker = feedMaker;
                this.pattern = pattern;
            }

            public Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
            {
                return InspectionAdjunct.makePatternTrigger(this.feedMaker, this.pattern, watchManager, @out, context);
            }
        }

        [SpecialName]
        private sealed class NestedWatchMaker : WatchMaker
        {
            private readonly FeedMaker feedMaker;
            private readonly WatchMaker watchMaker;

            internal NestedWatchMaker(FeedMaker feedMaker, WatchMaker watchMaker)
            {
                this.feedMaker = feedMaker;
                this.watchMaker = watchMaker;
            }

            public Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
            {
                return InspectionAdjunct.makeNestedTrigger(this.feedMaker, this.watchMaker, watchManager, @out, context);
            }
        }
    }
}
