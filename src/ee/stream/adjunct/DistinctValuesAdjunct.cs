/*
 * Streams fn:distinct-values over its first argument and passes each atomic value downstream only
 * the first time an equal value appears. getFeedMaker gives argument 0 to DistinctValuesFeed and
 * every other argument to the default maker. The feed takes its collator from the bound
 * DistinctValues function when there is one, and otherwise resolves the collation argument in
 * open. Seen keys are held in a hash set that is created anew on each open.
 */
using System.Collections.Generic;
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
    public class DistinctValuesAdjunct : StreamingAdjunct, FeedMaker
    {

        public DistinctValuesAdjunct() { }

        public override FeedMaker getFeedMaker(int arg)
        {
            FeedMaker obj = arg != 0 ? getDefaultFeedMaker(arg) : (FeedMaker)this;
            return (FeedMaker)obj;
        }

        public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            return new DistinctValuesFeed(getExpression(), @out, context);
        }

        internal sealed class DistinctValuesFeed : ItemFeed
        {
            private StringCollator collator;
            private java.util.HashSet lookup;
            internal int implicitTimezone;

            public DistinctValuesFeed(Expression expr, Feed @out, XPathContext context)
                : base(expr, @out, context)
            {
                // Captured once, so every key is built with the same timezone.
                implicitTimezone = context.getImplicitTimezone();
                SystemFunctionCall call = (SystemFunctionCall)((SystemFunctionCall)expr);
                SystemFunction function = call.getTargetFunction();
                if (function is DistinctValues) {
                    collator = ((DistinctValues)function).getStringCollator();
                }
            }

            public override void open(Terminator terminator)
            {
                lookup = new java.util.HashSet(40);
                // A null collator means the target was not a DistinctValues function, so the last
                // argument names the collation. An unknown name is reported as FOCH0002.
                if (collator == null) {
                    SystemFunctionCall call = (SystemFunctionCall)((SystemFunctionCall)getExpression());
                    Expression collationArg = call.getArg(call.getArity() - 1);
                    string collationName = collationArg.evaluateAsString(getContext()).toString();
                    collator = getContext().getConfiguration().getCollation(collationName);
                    if (collator == null) {
                        dynamicError((XPathException)new XPathException(new StringBuilder().append("Unknown collation ").append(collationName).toString(), "FOCH0002"));
                    }
                }
                getResult().open(terminator);
            }

            public override void processItem(Item item)
            {
                if (!hasFailed()) {
                    AtomicValue atomicItem = (AtomicValue)((AtomicValue)item);
                    // The key is built from the collator and the implicit timezone, so values that
                    // are equal under those rules share a key.
                    AtomicMatchKey key = atomicItem.getXPathComparable(false, collator, (int)implicitTimezone);
                    // add returns true only for a new key, so first occurrences pass in input
                    // order: 1, 2, 1, 3 yields 1, 2, 3.
                    if (lookup.add((object)key)) {
                        getResult().processItem(item);
                    }
                }
            }
        }
    }

}
