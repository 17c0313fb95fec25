/*
 * Streams fn:index-of over argument 0, emitting the 1-based position of each item equal to the
 * search value. getFeedMaker gives argument 0 to IndexOfFeed and the other arguments to the
 * default maker. The feed does all its setup in open: it builds the comparer, reads the search
 * value from argument 1 and resets the counter. It must therefore be opened before processItem is
 * called.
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
    public class IndexOfAdjunct : StreamingAdjunct, FeedMaker
    {

        public IndexOfAdjunct() { }

        public override FeedMaker getFeedMaker(int arg)
        {
            FeedMaker obj = arg != 0 ? getDefaultFeedMaker(arg) : (FeedMaker)this;
            return (FeedMaker)obj;
        }

        public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            return new IndexOfFeed(getExpression(), @out, context);
        }

        internal sealed class IndexOfFeed : ItemFeed
        {
            internal AtomicValue search;
            internal AtomicComparer comparer;
            /// <summary>
            /// The 1-based position of the most recent streamed item, reset to 0 in open.
            /// </summary>
            internal int count;

            public IndexOfFeed(Expression expr, Feed @out, XPathContext context)
                : base(expr, @out, context)
            {
            }

            public override void open(Terminator terminator)
            {
                base.open(terminator);
                SystemFunctionCall call = (SystemFunctionCall)((SystemFunctionCall)getExpression()
                                                                               );
                SystemFunction function = call.getTargetFunction();
                Expression collArg;
                // A bound IndexOf function supplies its own comparer. Otherwise the last argument
                // names a collation, an unknown name is reported as FOCH0002, and a
                // GenericAtomicComparer is built.
                if (function is IndexOf) {
                    comparer = ((IndexOf)function).getAtomicComparer(getContext());
                }
                else {
                    collArg = call.getArg(call.getArity() - 1);
                    string collName = collArg.evaluateAsString(getContext()).toString();
                    StringCollator collator = getContext().getConfiguration()
                                                          .getCollation(collName);
                    if (collator == null) {
                        dynamicError((XPathException)new XPathException(new StringBuilder()
                                                                               .append("Unknown collation ")
                                                                               .append(collName)
                                                                               .toString(), 
                          "FOCH0002"));
                    }
                    comparer = new GenericAtomicComparer(collator, getContext());
                }
                // collArg is reused here to hold argument 1, the value being searched for.
                collArg = call.getArg(1);
                search = (AtomicValue)((AtomicValue)collArg.evaluateItem(getContext()));
                count = 0;
            }

            public override void processItem(Item item)
            {
                if (!hasFailed()) {
                    // The count goes up before the comparison, so every item, matching or not,
                    // advances the position. For (a, b, a) searching for a, positions 1 and 3 are
                    // emitted as Int64Value.
                    ++count;
                    AtomicValue atomicItem = (AtomicValue)((AtomicValue)item);
                    if (comparer.comparesEqual(atomicItem, search)) {
                        getResult().processItem((Item)new Int64Value((long)count));
                    }
                }
            }
        }
    }
}
