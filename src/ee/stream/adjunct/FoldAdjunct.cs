/*
 * Streams folding functions over argument 0; getFeedMaker gives that argument to FoldFeed and the
 * others to the default feed maker. FoldFeed wraps the remaining arguments as lazy sequences and
 * gets a Fold from the target FoldingFunction. It then pushes each streamed item into the fold and
 * writes the fold's result at close. When the fold reports that it has finished early, the feed
 * closes itself and terminates the upstream stream.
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
    public class FoldAdjunct : StreamingAdjunct, FeedMaker
    {

        public FoldAdjunct() { }

        public override FeedMaker getFeedMaker(int arg)
        {
            FeedMaker obj = arg != 0 ? getDefaultFeedMaker(arg) : (FeedMaker)this;
            return (FeedMaker)obj;
        }

        public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext
                                                                                      context)
        {
            SystemFunctionCall funcall = (SystemFunctionCall)((SystemFunctionCall)getExpression()
                                                                             );
            return new FoldFeed(funcall, @out, context);
        }

        internal sealed class FoldFeed : ItemFeed
        {
            private Fold fold;

            public override void close()
            {
                if (!hasFailed()) {
                    // The fold result is a sequence, so each of its items is written before the
                    // result feed is closed. A failed feed writes nothing.
                    Sequence result = fold.result();
                    Feed resultFeed = getResult();
                    ItemFeed.processItems(result.iterate(), resultFeed);
                    resultFeed.close();
                }
            }

            public FoldFeed(
              SystemFunctionCall funcall,
              Feed @out,
              XPathContext context
            )
              : base((Expression)funcall, @out, context)
            {
              // Holds arguments 1 to arity-1. With arity 3, the array has two slots, filled from
              // arguments 1 and 2.
              Sequence[] otherArgValues = new Sequence[funcall.getArity() - 1];
              for (int i = 1; i < funcall.getArity(); ++i)
                otherArgValues[i - 1] = SequenceTool.toLazySequence(funcall.getArg(i).iterate(context));
              FoldingFunction function = (FoldingFunction) funcall.getTargetFunction();
              this.fold = function.getFold(context, otherArgValues);
            }

            public override void processItem(Item item)
            {
              if (this.hasFailed())
                return;
              // An error raised by the fold is reported through dynamicError rather than
              // propagated.
              try
              {
                this.fold.processItem(item);
              }
              catch (XPathException _x)
              {
                XPathException xpe = _x;
                this.dynamicError(xpe);
              }
              // A fold that needs no more input ends here: close emits the result at once, and
              // terminate stops further items.
              if (!this.fold.isFinished())
                return;
              this.close();
              this.getTerminator().terminate();
            }
        }
    }

}
