/*
 * Streams an xsl:choose (a Choose) in one of two ways, depending on whether any branch condition
 * consumes the streamed input. getConsumingCondition finds the first consuming condition once and
 * caches its index. If there is none, getWatchMaker and makeTransmissionFlow build a
 * ChooseWatchMaker, whose watch picks the branch immediately through makeChooseWatch. If there is
 * one, getFeedMaker and makeItemFeed build a feed chain in which ConditionalActionFeed tests the
 * earlier conditions when it opens, then acts on the boolean item it receives for the consuming
 * condition. Each path throws where the other applies, and setExpression must run before
 * makeChooseWatch because it sizes the per-branch inversion cache.
 */
#nullable disable
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using Object = java.lang.Object;

namespace com.weldelia.ee.stream.adjunct
{

    public partial class ChooseAdjunct : TransmissionAdjunct
    {
        /// <summary>
        /// Returns the index of the first condition whose sweep is CONSUMING, or -1 if there is
        /// none. It scans only on the first call, with -2 meaning not yet computed, and also stores
        /// that condition's inversion. For sweeps [motionless, consuming, consuming] it returns 1.
        /// </summary>
        private int getConsumingCondition()
        {
            if (this.consumingCondition == -2)
            {
                // Set to -1 before scanning, so that a result of none found still replaces the
                // sentinel and later calls skip the scan.
                this.consumingCondition = -1;
                int index = 0;
                Iterator iterator = ((Choose)this.getExpression()).conditions().iterator();
                while (true)
                {
                    if (!iterator.hasNext())
                    {
                        break;
                    }

                    Operand operand = (Operand)iterator.next();
                    if (Streamability.getSweep(operand.getChildExpression()) == Sweep.CONSUMING)
                    {
                        this.consumingCondition = index;
                        this.invertedCondition = Inversion.invertExpression(operand.getChildExpression(), false);
                        // Only the first consuming condition is recorded; processItem evaluates
                        // any later condition directly with effectiveBooleanValue.
                        break;
                    }

                    ++index;
                }
            }

            return this.consumingCondition;
        }

        /// <summary>
        /// A watch exists only when no condition consumes; the null returned otherwise is what
        /// makeTransmissionFlow turns into the XTSE3430 error.
        /// </summary>
        public override WatchMaker getWatchMaker(bool forGrouping)
        {
            Choose choose = (Choose)this.getExpression();
            if (this.getConsumingCondition() < 0)
            {
                return new ChooseWatchMaker(this, choose, forGrouping);
            }

            return null;
        }

        /// <summary>
        /// The reverse of getWatchMaker: a feed maker exists only when some condition consumes. The
        /// argument is not read.
        /// </summary>
        public override FeedMaker getFeedMaker(int arg)
        {
            if (this.getConsumingCondition() < 0)
            {
                throw new XPathException("Streaming xsl:choose: expecting a watch");
            }

            return new FeedMakerForConsumingCondition(this);
        }

        public ChooseAdjunct()
        {
            // -2 means the consuming condition has not been looked for yet; -1 is kept for none
            // found.
            this.consumingCondition = -2;
        }

        public override void setExpression(Expression expression)
        {
            base.setExpression(expression);
            // One cache slot per branch, indexed like getAction and filled lazily by
            // makeChooseWatch; setting a new expression drops inversions built for the old one.
            this.actionInversions = new Inversion[((Choose)this.getExpression()).size()];
        }

        public override Trigger makeTransmissionFlow(WatchManager watchManager, Expression exp, Feed @out,
            XPathContext context)
        {
            WatchMaker watchMaker = this.getWatchMaker(false);
            if (watchMaker != null)
            {
                return watchMaker.makeWatch(watchManager, @out, context);
            }

            throw new XPathException("Choose expression too complex for streaming", "XTSE3430");
        }

        public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            // getFeedMaker throws when no condition consumes, so this path works only for a choose
            // that has a consuming condition.
            return this.getFeedMaker(-1).makeItemFeed(watchManager, @out, context);
        }

        /// <summary>
        /// No condition consumes, so the branch is chosen when the watch is made. A consuming
        /// branch is watched through its inversion; any other branch is evaluated at once, and the
        /// streamed input is then ignored.
        /// </summary>
        internal Trigger makeChooseWatch(Choose choose, bool forGrouping, WatchManager watchManager, Feed @out, XPathContext context)
        {
            for (int i = 0; i < choose.size(); i++)
            {
                if (choose.getCondition(i).effectiveBooleanValue(context))
                {
                    Expression action = choose.getAction(i);
                    if (Streamability.getSweep(action) == Sweep.CONSUMING)
                    {
                        // Each branch's action is inverted at most once; later calls reuse the
                        // cached inversion whatever forGrouping they pass.
                        if (this.actionInversions[i] == null)
                        {
                            this.actionInversions[i] = Inversion.invertExpression(action, forGrouping);
                        }
                        return this.actionInversions[i].getWatch(watchManager, @out, context);
                    }
                    // A non-consuming action is evaluated now and its items are pushed straight to
                    // the output; break stops later conditions from being tested.
                    ItemFeed.processItems(action.iterate(context), @out);
                    break;
                }
            }
            // Reached when no condition is true or a non-consuming action has run; the watch still
            // needs a trigger, and IgnoringFeed drops every streamed item.
            return new Trigger(net.sf.saxon.pattern.AnchorPattern.getInstance(), new IgnoringFeed(this, @out, context), context);
        }

        internal int consumingCondition;

        /// <summary>
        /// Set only when a consuming condition exists, built with forGrouping false.
        /// </summary>
        internal Inversion invertedCondition;

        internal Inversion[] actionInversions;

        /// <summary>
        /// Used when a condition consumes: the branch can only be chosen once that condition's
        /// boolean value arrives from the stream.
        /// </summary>
        internal class FeedMakerForConsumingCondition : Object, FeedMaker
        {
            internal readonly Choose exp;

            internal ChooseAdjunct owner;

            public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
            {
                ChooseAdjunct.FeedMakerForConsumingCondition.ConditionalActionFeed feed = new ChooseAdjunct.FeedMakerForConsumingCondition.ConditionalActionFeed(this, this.owner.getExpression(), @out, context);
                // ConditionalActionFeed is the result of the BooleanFnFeed, whose items
                // processItem casts to BooleanValue.
                return new BooleanFnStreamer.BooleanFnFeed(this.owner.getExpression(), feed, context);
            }

            internal FeedMakerForConsumingCondition(ChooseAdjunct owner)
            {
                this.owner = owner;
                this.exp = (Choose) this.owner.getExpression();
            }

            /// <summary>
            /// Chooses the branch in two stages: open tests the conditions before the consuming
            /// one, and processItem handles the consuming condition's value and every condition
            /// after it.
            /// </summary>
            internal class ConditionalActionFeed : ItemFeed
            {
                public override void open(Terminator terminator)
                {
                    base.open(terminator);
                    int index = 0;
                    while (true)
                    {
                        // Only indices below the consuming condition are tested here.
                        // consumingCondition is already at least 0, because getFeedMaker computed
                        // it; with a value of 2, conditions 0 and 1 are tested.
                        if (index >= this.maker.owner.consumingCondition)
                        {
                            break;
                        }

                        int satisfied = this.maker.exp.getCondition(index).effectiveBooleanValue(this.getContext()) ? 1 : 0;
                        if (satisfied != 0)
                        {
                            ItemFeed.processItems(this.maker.exp.getAction(index).iterate(this.getContext()), this.getResult());
                            // An earlier branch won, so processItem must write nothing.
                            this.matched = true;
                            break;
                        }

                        ++index;
                    }
                }

                public override void processItem(Item item)
                {
                    int value = ((BooleanValue)item).getBooleanValue() ? 1 : 0;
                    Expression expression = null;
                    if (!this.matched)
                    {
                        if (value != 0)
                        {
                            // Consuming condition true: its own action runs.
                            expression = this.maker.exp.getAction(this.maker.owner.consumingCondition);
                        }
                        else
                        {
                            // Consuming condition false: later conditions are tried in order and
                            // the first true one is taken; if none is true, expression stays null
                            // and no output is written.
                            int index = this.maker.owner.consumingCondition + 1;
                            while (true)
                            {
                                if (index >= this.maker.exp.size())
                                {
                                    break;
                                }

                                if (this.maker.exp.getCondition(index).effectiveBooleanValue(this.getContext()))
                                {
                                    expression = this.maker.exp.getAction(index);
                                    break;
                                }

                                ++index;
                            }
                        }
                    }

                    if (expression != null)
                    {
                        SequenceIterator iterator = expression.iterate(this.getContext());
                        ItemFeed.processItems(iterator, this.getResult());
                        return;
                    }
                }

                /// <summary>
                /// True once open has run an earlier branch's action.
                /// </summary>
                private bool matched;

                internal ChooseAdjunct.FeedMakerForConsumingCondition maker;

                internal ConditionalActionFeed(ChooseAdjunct.FeedMakerForConsumingCondition maker, Expression expression, Feed result,
                    XPathContext context) : base(expression, result, context)
                {
                    this.maker = maker;
                    this.matched = false;
                }
            }
        }

        /// <summary>
        /// Result feed for a watch whose branch was settled when the watch was made; the streamed
        /// input has no further effect.
        /// </summary>
        internal class IgnoringFeed : ItemFeed
        {
            internal ChooseAdjunct owner;

            internal IgnoringFeed(ChooseAdjunct owner, Feed result, XPathContext context) : base(result, context)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Empty, because the branch's output was already written in makeChooseWatch.
            /// </summary>
            public override void processItem(Item item)
            {
            }
        }

        /// <summary>
        /// Keeps the arguments of getWatchMaker so that the branch choice is deferred to makeWatch,
        /// when a context is available to evaluate the conditions.
        /// </summary>
        private sealed class ChooseWatchMaker : WatchMaker
        {
            private readonly ChooseAdjunct owner;

            private readonly Choose choose;

            private readonly bool forGrouping;

            internal ChooseWatchMaker(ChooseAdjunct owner, Choose choose, bool forGrouping)
            {
                this.owner = owner;
                this.choose = choose;
                this.forGrouping = forGrouping;
            }

            public Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
            {
                return this.owner.makeChooseWatch(this.choose, this.forGrouping, watchManager, @out, context);
            }
        }
    }
}
