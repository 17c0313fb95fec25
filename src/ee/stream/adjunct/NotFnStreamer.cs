/*
 * Computes a streamed boolean negation: items from the upstream expression are examined one at a
 * time, and on close the feed pushes a single boolean that is the inverse of the effective boolean
 * value of what it saw. NotFnStreamer is the feed maker, and each NotFnFeed it creates keeps
 * per-run state (item count, the first item's truth, whether that item was atomic). open() resets
 * that state before items arrive, processItem() updates it, and close() reads it to produce the
 * result.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using ikvm.@internal;
using IKVM.Runtime;
using IKVM.Attributes;
using java.io;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.value;
using net.sf.saxon.tree.wrapper;
using java.lang;
using net.sf.saxon.expr.sort;
using net.sf.saxon.expr.flwor;
using net.sf.saxon.ma.arrays;
using com.weldelia.ee.stream;
using net.sf.saxon.trace;
using net.sf.saxon.pattern;
namespace com.weldelia.ee.stream.adjunct{
[Implements(new string[] {"com.weldelia.ee.stream.feed.FeedMaker"})]
public class NotFnStreamer : InspectionAdjunct, FeedMaker
{
    [LineNumberTable(20)]
    
    public NotFnStreamer()
    {
    }

    [LineNumberTable(23)]
    [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
    
    public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
    {
        // The feed is bound to this adjunct's expression so the effective-boolean-value error
        // raised in processItem can name it; the result goes to @out.
        return new NotFnFeed(getExpression(), @out, context);
    }

    [InnerClass(null, Modifiers.Private | Modifiers.Static)]
    internal class NotFnFeed : ItemFeed
    {
        [LineNumberTable(new byte[] {
            159, 174, 107
        })]
        public NotFnFeed(Expression expression, Feed result, XPathContext context) : base(expression, result, context)
        {
        }

        [LineNumberTable(new byte[] {
            159, 178, 103, 103, 103
        })]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        
        public override void open(Terminator terminator)
        {
            base.open(terminator);
            // Resetting here lets a feed be reopened; foundAtomic needs no reset because it is
            // rewritten whenever count reaches 1.
            count = 0;
            truth = false;
        }

        [Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
        [LineNumberTable(new byte[] {
            159, 185, 139, 118, 108, 145, 104, 255,
            3, 69, 2, 97, 167
        })]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        
        public override void processItem(Item item)
        {
            if (!hasFailed())
            {
                try
                {
                    count++;
                    // Only the first item sets truth; if that item is a node, later items leave
                    // truth unchanged, since a node's effective boolean value is true.
                    if (count == 1)
                    {
                        truth = ExpressionTool.effectiveBooleanValue(item);
                        foundAtomic = (item is AtomicValue);
                    }
                    else if (foundAtomic)
                    {
                        // An atomic first item followed by any further item is an error, e.g. the
                        // sequence (1, 2) fails here when the second item arrives.
                        ExpressionTool.ebvError("a sequence of two or more items starting with an atomic value", getExpression());
                    }
                }
                catch (XPathException ex)
                {
                    // The error is handed to dynamicError rather than rethrown; the hasFailed
                    // checks here and in close() keep the feed from doing further work after a
                    // failure.
                    dynamicError(ex);
                }
            }
        }

        [LineNumberTable(new byte[] {
            11, 104, 124, 136
        })]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        
        public override void close()
        {
            if (!hasFailed())
            {
                // With no items truth stays false, so an empty input yields true; a single atomic
                // 0 has a false effective boolean value and also yields true.
                getResult().processItem(BooleanValue.get(!truth));
                base.close();
            }
        }

        internal int count;

        internal bool foundAtomic;

        internal bool truth;
    }
}
}
