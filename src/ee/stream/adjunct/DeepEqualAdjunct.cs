/*
 * Streams fn:deep-equal by comparing the consuming argument, item by item, with an iterator over
 * the other argument. computeConsumingArg picks that argument's index once and caches it.
 * getWatchMaker and makeItemFeed both call it before anything else. makeItemFeed gives indexes 2
 * and above to the default feed maker. Otherwise it builds a GroundedDeepEqualFeed, and puts a
 * CopyOfFeed in front of it unless the consuming argument is grounded or climbing. The feed emits
 * false and terminates at the first mismatch, or emits one boolean at close.
 */
using ikvm;
using ikvm.@internal;

using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using java.lang;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.tree;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct
{
    public partial class DeepEqualAdjunct : StreamingAdjunct, FeedMaker
    {
        /// <summary>
        /// A value of -1 means not yet computed; once it is set, every later call reuses it.
        /// </summary>
        private int consumingArg = -1;

        public DeepEqualAdjunct() { }

        private void computeConsumingArg(Expression funcall)
        {
            // Operands are scanned in order and a later consuming operand overwrites an earlier
            // one, so the last one wins. When no operand is consuming, the index stays 0.
            if (consumingArg == -1) {
                int arg = 0;
                int consumer = 0;
                java.util.Iterator operands = funcall.operands().iterator();
                while (operands.hasNext()) {
                    Operand op = (Operand)operands.next();
                    if (op.getChildExpression().getSweep() == Sweep.CONSUMING) {
                        consumer = arg;
                    }
                    arg++;
                }
                consumingArg = consumer;
                if (consumingArg == -1) {
                    throw new XPathException("No consuming subexpression found");
                }
            }
        }

        public override WatchMaker getWatchMaker(bool forGrouping)
        {
            computeConsumingArg(getExpression());
            return base.getWatchMaker(forGrouping);
        }

        public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            computeConsumingArg(getExpression());
            // Index 2 is not one of the two sequences being compared (for the collating form it is
            // the collation), so the default feed maker handles it.
            if (consumingArg >= 2) {
                return getDefaultFeedMaker(consumingArg).makeItemFeed(watchManager, @out, context);
            }
            SystemFunctionCall call = (SystemFunctionCall)getExpression();
            Posture postureArg0 = call.getArg(consumingArg).getPosture();
            if (postureArg0 == Posture.GROUNDED || postureArg0 == Posture.CLIMBING) {
                return new GroundedDeepEqualFeed(call, @out, context, consumingArg);
            }
            GroundedDeepEqualFeed df = new GroundedDeepEqualFeed(call, @out, context, consumingArg);
            return new CopyOfFeed(watchManager, df, context);
        }

        internal sealed class GroundedDeepEqualFeed : ItemFeed
        {
            internal int consumingArg;
            internal SequenceIterator other;
            internal AtomicComparer comparer;
            internal bool done;

            public GroundedDeepEqualFeed(SystemFunctionCall call, Feed @out, XPathContext context, int consuming)
                : base((Expression)call, @out, context)
            {
                consumingArg = consuming;
                // The expression 1 - consuming picks the sequence that is not streamed: consuming
                // 0 reads argument 1, and consuming 1 reads argument 0.
                other = call.getArg(1 - consuming).iterate(context);
                DeepEqual function;
                // For the collating form, argument 2 is evaluated at run time and bound here. If
                // binding fails, the error is reported and done is set, so processItem and close
                // emit nothing.
                if (call.isCallOn(ClassLiteral<CollatingFunctionFree>.Value)) {
                    CollatingFunctionFree free = (CollatingFunctionFree)call.getTargetFunction();
                    string collation = call.getArg(2).evaluateAsString(context).toString();
                    try {
                        function = (DeepEqual)free.bindCollation(collation);
                    }
                    catch (XPathException xpe) {
                        dynamicError(xpe);
                        done = true;
                        return;
                    }
                }
                else {
                    function = (DeepEqual)call.getTargetFunction();
                }
                comparer = function.getAtomicComparer(getContext());
            }

            public override void processItem(Item item)
            {
                if (!done) {
                    // Pairs the n-th streamed item with the n-th item of the other sequence. A
                    // null means the other sequence is shorter: streamed (1,2,3) against (1,2)
                    // fails on the third item.
                    Item otherItem = other.next();
                    if (otherItem == null || !DeepEqual.deepEqual(SingletonIterator.makeIterator(item), SingletonIterator.makeIterator(otherItem), comparer, getContext(), 0)) {
                        // Emits false once, closes the result and terminates upstream so that no
                        // more items are read.
                        getResult().processItem((Item)BooleanValue.FALSE);
                        getResult().close();
                        done = true;
                        getTerminator().terminate();
                    }
                }
            }

            public override void close()
            {
                if (!done) {
                    // Every streamed item matched, so the result depends only on whether the other
                    // sequence is also exhausted. A null gives comparison 0 and so true; a
                    // leftover item gives 1 and so false.
                    int comparison = other.next() == null ? 0 : 1;
                    getResult().processItem((Item)BooleanValue.get((comparison != 0 ? 0 : 1) != 0));
                    getResult().close();
                }
            }
        }
    }

}
