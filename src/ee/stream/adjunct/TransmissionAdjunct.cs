/*
 * Builds the streaming route for an expression that passes items through. makeTransmissionFlow
 * chooses the operand to stream: first a consuming operand with the same focus, then any
 * same-focus operand used for transmission, and failing both a child or descendant step from a
 * user function parameter. It wraps the feed from the subclass's makeItemFeed in a Trigger on a
 * pattern, or hands that feed to the chosen operand's own adjunct. getWatchMaker gives a watch
 * maker only for an incremental posture, and that maker calls makeTransmissionFlow on the
 * adjunct's own expression.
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

public abstract class TransmissionAdjunct : StreamingAdjunct, FeedMaker {
    public abstract Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context);
    /// <summary>
    /// The first search takes precedence, so a consuming operand wins over a transmission operand
    /// that comes before it; both must share the caller's focus.
    /// </summary>
    public virtual Trigger makeTransmissionFlow(WatchManager watchManager, Expression exp, Feed @out, XPathContext context) {
      Expression streamed = null;
      for (java.util.Iterator operands = exp.operands().iterator();
           operands.hasNext(); ) {
        Operand pred = (Operand)operands.next();
        if (Streamability.getSweep(pred.getChildExpression()) == Sweep.CONSUMING && pred.hasSameFocus()) {
          streamed = pred.getChildExpression();
          break;
        }
      }
      if (streamed == null) {
        for (java.util.Iterator operands = exp.operands().iterator();
             operands.hasNext(); ) {
          Operand @operand = (Operand)operands.next();
          if (@operand.hasSameFocus() && @operand.getUsage() == OperandUsage.TRANSMISSION) {
            streamed = @operand.getChildExpression();
            break;
          }
        }
      }
      Pattern pattern = null;
      // The step fallback runs only when no operand qualified. For example, $param/child::x yields
      // a pattern for x whose parent matches the anchor, and descendant::x uses the ancestor axis
      // instead.
      if (streamed == null && exp is SimpleStepExpression) {
        SimpleStepExpression path = (SimpleStepExpression)exp;
        Expression lhs = path.getLhsExpression();
        if (lhs is LocalVariableReference variableRef && variableRef.getBinding() is UserFunctionParameter) {
          AxisExpression step = (AxisExpression)path.getRhsExpression();
          // Any other axis leaves pattern null, so the next check raises SXST0067.
          switch (step.getAxis()) {
            case AxisInfo.CHILD: {
              pattern = new AncestorQualifiedPattern(new NodeTestPattern(step.getNodeTest()), AnchorPattern.getInstance(), AxisInfo.PARENT);
              break;
            }
            case AxisInfo.DESCENDANT: {
              pattern = new AncestorQualifiedPattern(new NodeTestPattern(step.getNodeTest()), AnchorPattern.getInstance(), AxisInfo.ANCESTOR);
              break;
            }
          }
        }
      }
      // No streamed operand and no step pattern means nothing to watch, so compilation fails here.
      if (streamed == null && !(pattern is AncestorQualifiedPattern)) {
        throw new XPathException("No transmission watch for " + exp.toShortString(), "SXST0067", exp.getLocation());
      }
      if (streamed != null && !(pattern is AncestorQualifiedPattern)) {
        // Turns the chosen operand into a pattern; if this gives null, the else branch below is
        // used.
        pattern = Streamability.toStreamingPattern(streamed, context.getConfiguration());
      }
      // The item feed is built before the branch, so both the Trigger and the nested flow deliver
      // items into it.
      Feed itemFeed = makeItemFeed(watchManager, @out, context);
      if (pattern != null) {
        return new Trigger(pattern, itemFeed, context);
      } else {
        // Chains flows: the operand's adjunct builds a trigger whose output is this adjunct's item
        // feed, so items pass through the inner expression before reaching this one.
        StreamingAdjunct adjunct = StreamingAdjunct.makeStreamingAdjunct(getConfiguration(), streamed);
        if (adjunct is TransmissionAdjunct) {
          return ((TransmissionAdjunct)adjunct).makeTransmissionFlow(watchManager, streamed, itemFeed, context);
        }
      }
      // Reached only when the operand's adjunct is not a TransmissionAdjunct, leaving no filter to
      // chain to.
      throw new XPathException("No transmission filter available for " + streamed.toShortString(), "SXST0067", exp.getLocation());
    }
    public TransmissionAdjunct()
      : base() {
    }
    /// <summary>
    /// forGrouping is not consulted; a non-incremental posture gets no watch maker.
    /// </summary>
    public override WatchMaker getWatchMaker(bool forGrouping) {
      Posture posture = Streamability.getPosture(getExpression());
      if (posture.isIncremental()) {
        return new TransmissionWatchMaker(this);
      } else {
        return null;
      }
    }
    internal class TransmissionWatchMaker : object, WatchMaker {
        internal TransmissionAdjunct adjunct;
        public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context) {
          return adjunct.makeTransmissionFlow(watchManager, adjunct.getExpression(), @out, context);
        }
        internal TransmissionWatchMaker(TransmissionAdjunct adjunct)
          : base() {
          this.adjunct = adjunct;
        }
    }
}
}
