/*
 * Supplies streaming support for a result-document instruction whose content consumes the streamed
 * input. When the content expression is consuming, getFeedMaker returns a maker that routes back
 * into this adjunct's private makeItemFeed and produces a ResultDocumentFeed; for any other sweep
 * the inherited choice applies. In the feed, processLeft obtains the destination receiver from the
 * instruction and installs it. processRight later ends the document on that same receiver and
 * closes it, so processLeft must run first.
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
namespace com.weldelia.ee.stream.adjunct{
public class ResultDocumentAdjunct : ParentConstructorAdjunct
{
        [LineNumberTable(18)]
        
        public ResultDocumentAdjunct()
        {
        }

        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(24)]
        [Modifiers(Modifiers.Private | Modifiers.Synthetic)]
        
        private Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
        // Reached only through ResultDocumentFeedMaker, a nested class that can call this private
        // method on behalf of outside callers.
        return new ResultDocumentFeed(getExpression(), @out, context);
    }

    [LineNumberTable(new byte[] {
        159, 164, 108, 114, 140
    })]
    [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
    
    public override FeedMaker getFeedMaker(int arg)
    {
        // The cast assumes this adjunct is attached to a ResultDocument expression.
        ResultDocument resultDocument = (ResultDocument)getExpression();
        // Only a consuming content expression gets the dedicated feed; for any other sweep the
        // base class picks the feed maker.
        if (Streamability.getSweep(resultDocument.getContentExpression()) == Sweep.CONSUMING)
        {
            return new ResultDocumentFeedMaker(this);
        }
        return base.getFeedMaker(arg);
    }
    public class ResultDocumentFeed : ComplexNodeEventFeed
    {
        [LineNumberTable(new byte[] {
            159, 177, 107
        })]
        public ResultDocumentFeed(Expression exp, Feed result, XPathContext context) : base(exp, result, context)
        {
        }

        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[] {
            159, 189, 108, 104, 105
        })]
        
        protected internal override void processLeft(XPathContext context)
        {
            ResultDocument resultDocument = (ResultDocument)getExpression();
            // ResultDocument.processLeft returns the receiver that the content is written to;
            // storing it with setReceiver lets processRight retrieve it through getReceiver.
            Receiver receiver = resultDocument.processLeft(context);
            setReceiver(receiver);
        }

        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[] {
            11, 135, 216, 226, 61, 97, 103, 135,
            102
        })]
        protected internal override void processRight(XPathContext context)
        {
            Receiver receiver = this.getReceiver();
            try
            {
                receiver.endDocument();
            }
            catch (XPathException ex)
            {
                // The exception is given the current context before being rethrown, and in that
                // case receiver.close() below is never reached.
                ex.setXPathContext(context);
                throw;
            }
            // Close runs only after endDocument succeeds, finishing output to the receiver that
            // processLeft installed.
            receiver.close();
        }
    }
    private sealed class ResultDocumentFeedMaker : FeedMaker
    {
            private readonly ResultDocumentAdjunct adjunct;
            internal ResultDocumentFeedMaker(ResultDocumentAdjunct adjunct)
            {
            // Holds the adjunct so that makeItemFeed can delegate to its private method, which
            // this nested class is allowed to call.
            this.adjunct = adjunct;
        }
            public Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
            {
            return adjunct.makeItemFeed(watchManager, @out, context);
        }
        }
}
}
