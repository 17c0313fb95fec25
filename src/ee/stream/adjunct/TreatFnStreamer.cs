/*
 * Streams the treat-as expression by sending each transmitted item through a feed that checks
 * cardinality before passing it on.
 */
namespace com.weldelia.ee.stream.adjunct{
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.value;
using net.sf.saxon.trans;
using net.sf.saxon.om;

public class TreatFnStreamer : TransmissionAdjunct, FeedMaker {
    public TreatFnStreamer()
      : base() {
    }
    /// <summary>
    /// Wraps the downstream feed, handing it this expression so the checking feed can test items
    /// against it.
    /// </summary>
    public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context) {
      return new CardinalityCheckingFeed(getExpression(), @out, context);
    }
}
}
