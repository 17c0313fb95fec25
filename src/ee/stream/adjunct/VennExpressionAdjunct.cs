/*
 * Streams union, intersect and except expressions. toStreamingPattern turns both operands into one
 * combined pattern, and computeStreamability merges the operands' postures and sweeps.
 * makeItemFeed chooses a feed according to whether the left operand is motionless. For a union,
 * one operand arrives through the stream while the other is read by an iterator and sent on either
 * before the first streamed item or at close, depending on document order. For an except whose
 * left operand is not motionless, the left operand's items are evaluated and sent on when the feed
 * opens.
 */
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;


namespace com.weldelia.ee.stream.adjunct
{
/// <summary>
/// Every method casts getExpression() to VennExpression.
/// </summary>
public class VennExpressionAdjunct : TransmissionAdjunct
{

    /// <summary>
    /// Returns null when the operand is known to be roaming, so the caller gives up on
    /// building a pattern.
    /// </summary>
    private static Pattern makeStreamingPattern(Expression lhs, Configuration config)
    {
        // The posture is checked only when a classification is already known, so an operand not
        // yet classified still goes on to pattern conversion.
        if (Streamability.getPostureAndSweepIfKnown(lhs) != null && Streamability.getPosture(lhs) == Posture.ROAMING) {
            return null;
        }
        return Streamability.toStreamingPattern(lhs, config);

    }



    public override net.sf.saxon.pattern.Pattern toStreamingPattern(net.sf.saxon.Configuration config)
    {
        VennExpression expr = (VennExpression) getExpression();
        Expression lhs = expr.getLhsExpression();
        Expression rhs = expr.getRhsExpression();
        int op = expr.getOperator();
        // Both operands must convert; if either yields null, the whole expression gets no pattern.
        Pattern lhsPattern = makeStreamingPattern(lhs, config);
        if (lhsPattern == null) {
            return null;
        }
        Pattern rhsPattern = makeStreamingPattern(rhs, config);
        if (rhsPattern == null) {
            return null;
        }
        if (op == Token.UNION) {
            return new UnionPattern(lhsPattern, rhsPattern);
        } else if (op == Token.EXCEPT) {
            return new ExceptPattern(lhsPattern, rhsPattern);
        } else {
            // INTERSECT
            return new IntersectPattern(lhsPattern, rhsPattern);
        }

    }


    /// <summary>
    /// Combines the operand classifications. A free-ranging operand makes the whole not
    /// streamable, and a grounded, motionless operand defers to the other one.
    /// </summary>
    public override PostureAndSweep computeStreamability(com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, java.util.List reasons)
    {
        VennExpression expr = (VennExpression) getExpression();
        // Both operands are classified before any branch is chosen.
        PostureAndSweep lhs = Streamability.getStreamability(expr.getLhsExpression(), contextInfo, reasons);
        PostureAndSweep rhs = Streamability.getStreamability(expr.getRhsExpression(), contextInfo, reasons);
        if (lhs.getSweep() == Sweep.FREE_RANGING || rhs.getSweep() == Sweep.FREE_RANGING) {
            return PostureAndSweep.ROAMING_AND_FREE_RANGING;
        } else if (lhs.equals(PostureAndSweep.GROUNDED_AND_MOTIONLESS)) {
            return rhs;
        } else if (rhs.equals(PostureAndSweep.GROUNDED_AND_MOTIONLESS)) {
            return lhs;
        } else if (lhs.equals(PostureAndSweep.ROAMING_AND_FREE_RANGING) && rhs.equals(PostureAndSweep.ROAMING_AND_FREE_RANGING)) {
            return lhs;
        } else {
            Posture lhp = lhs.getPosture();
            Posture rhp = rhs.getPosture();
            // Striding or crawling operands can be mixed; the result is crawling with the wider
            // of the two sweeps. Any other mix is not streamable.
            if ((lhp == Posture.STRIDING || lhp == Posture.CRAWLING) &&
                    (rhp == Posture.STRIDING || rhp == Posture.CRAWLING)) {
                // Example: a striding left operand and a crawling right operand give a crawling
                // result whose sweep is Sweep.wider of the two sweeps.
                return new PostureAndSweep(Posture.CRAWLING, Sweep.wider(lhs.getSweep(), rhs.getSweep()));
            } else if (reasons != null) {
                // A reason is recorded only when a list was supplied; either way the mixed case
                // falls through to roaming and free-ranging.
                reasons.add("Operands of " + Token.tokens[expr.getOperator()] + " expression on line " +
                        expr.getLocation().getLineNumber() + " have mixed posture");
            }
        }
        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
    }

  
    public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
    {
        VennExpression expr = (VennExpression)getExpression();
        Sweep lhsSweep = Streamability.getSweep(expr.getLhsExpression());
        Sweep rhsSweep = Streamability.getSweep(expr.getRhsExpression());
        // A motionless left operand is taken to mean the right operand is the streamed one.
        // The other operand is then read by an iterator and never consumed from the stream.
        bool rhsStreamable = lhsSweep == Sweep.MOTIONLESS;
        int op = expr.getOperator();
        // The operand handed to UnionFeed is the one read by iterator: the left one when the left
        // is motionless, otherwise the right one.
        if (op == Token.UNION) {
            if (rhsStreamable) {
                return new UnionFeed(expr, expr.getLhsExpression(), @out, context);
            } else {
                return new UnionFeed(expr, expr.getRhsExpression(), @out, context);
            }
        } else if (op == Token.INTERSECT) {
            // Intersect uses an opaque filter whatever the operand sweeps are.
            return new FilteringFeed(@out, context, new FilteringFeed.OpaqueFilter());
        } else if (op == Token.EXCEPT) {
            // For except, a motionless left operand selects a transparent filter; otherwise the
            // feed also emits the left operand's items itself when it opens.
            if (rhsStreamable) {
                return new FilteringFeed(@out, context, new FilteringFeed.TransparentFilter());
            } else {
                return new PossiblyNonConsumingFeed(this, @out, context, new FilteringFeed.OpaqueFilter(), expr);
            }
        } else {
            // Operators other than these three are rejected when the feed is built.
            throw new java.lang.UnsupportedOperationException();
        }
    }

    /// <summary>
    /// Filtering feed that, on opening, evaluates the expression's left operand with the feed's
    /// context and sends every resulting item to the result feed.
    /// </summary>
    private class PossiblyNonConsumingFeed : FilteringFeed {

        internal net.sf.saxon.expr.VennExpression ve;
        internal VennExpressionAdjunct ad;

        public PossiblyNonConsumingFeed(VennExpressionAdjunct ad, Feed result, XPathContext context, FilteringFeed.Filter filter, VennExpression ve) 
            : base(result, context, filter)
        {
            this.ad = ad;
            this.ve = ve;
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public override void open(com.weldelia.ee.stream.watch.Terminator terminator)
        {
            // The base feed is opened before the left operand's items are pushed, so those items
            // reach the result ahead of anything this feed receives afterwards.
            base.open(terminator);
            ItemFeed.processItems(ve.getLhsExpression().iterate(getContext()), getResult());
        }

  }

    /// <summary>
    /// A feed for the union expression
    /// </summary>
    internal class UnionFeed : ItemFeed
    {
        /// <summary>
        /// The operand read by iterator rather than streamed, as chosen in makeItemFeed.
        /// </summary>
        internal Expression nonConsumingOperand;

        /// <summary>
        /// Created in open and read by processItem, startSelectedParentNode and close, so open must
        /// run before any of them.
        /// </summary>
        internal SequenceIterator nonConsumingIterator;

        /// <summary>
        /// Stays true until the first streamed item or parent node arrives; only that first event
        /// compares document order.
        /// </summary>
        internal bool atStart = true;

        /// <summary>
        /// Stays true when no streamed item ever arrives, so close then emits the whole
        /// non-consuming operand; it is cleared once those items have been sent up front or the
        /// operand is found empty.
        /// </summary>
        internal bool emitNonConsumingOperandAtEnd = true;

        public UnionFeed(Expression expr, Expression nonConsump, Feed result, XPathContext context)
            : base(expr, result, context)
        {
            nonConsumingOperand = nonConsump;
        }

        

        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public override void open(com.weldelia.ee.stream.watch.Terminator terminator)
        {
            base.open(terminator);
            nonConsumingIterator = nonConsumingOperand.iterate(getContext());
        }
  

        /// <summary>
        /// Announce the end of the event stream.
        /// </summary>
        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public override void close(){
            if (emitNonConsumingOperandAtEnd) {
                // Sends whatever the iterator still holds, including a node pushed back through
                // PrependSequenceIterator.
                processItems(nonConsumingIterator, getResult());
            }
            getResult().close();
        }

        /// <summary>
        /// Output an item
        /// </summary>
        /// <param name="item">the item to be output</param>
        /// <exception cref="net.sf.saxon.trans.XPathException">if any failure occurs</exception>
        public override void processItem(Item item)
        {
            if (atStart) {
                // Items from the non-consuming operand are cast to NodeInfo, so that operand must
                // yield nodes for the order comparison.
                NodeInfo retained = (NodeInfo) nonConsumingIterator.next();
                if (retained != null) {
                    // Example: if the first streamed node precedes the first retained node in
                    // document order, the retained node is pushed back and all retained nodes go
                    // out at close; otherwise all of them go out now, ahead of the streamed node.
                    if (GlobalOrderComparer.getInstance().compare(item, retained) < 0) {
                        nonConsumingIterator = new PrependSequenceIterator(retained, nonConsumingIterator);
                        emitNonConsumingOperandAtEnd = true;
                    } else {
                        getResult().processItem(retained);
                        processItems(nonConsumingIterator, getResult());
                        emitNonConsumingOperandAtEnd = false;
                    }
                } else {
                    // An empty non-consuming operand leaves nothing to send at close.
                    emitNonConsumingOperandAtEnd = false;
                }
            }
            atStart = false;
            getResult().processItem(item);
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public override net.sf.saxon.@event.Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
        {
            // Same first-event decision as processItem, made for a streamed parent node before its
            // start is forwarded.
            if (atStart) {
                NodeInfo retained = (NodeInfo) nonConsumingIterator.next();
                if (retained != null) {
                    if (GlobalOrderComparer.getInstance().compare(node, retained) < 0) {
                        nonConsumingIterator = new PrependSequenceIterator(retained, nonConsumingIterator);
                        emitNonConsumingOperandAtEnd = true;
                    } else {
                        getResult().processItem(retained);
                        processItems(nonConsumingIterator, getResult());
                        emitNonConsumingOperandAtEnd = false;
                    }
                } else {
                    emitNonConsumingOperandAtEnd = false;
                }
            }
            atStart = false;
            return getResult().startSelectedParentNode(node, locationId);
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public override void endSelectedParentNode(Location locationId)
        {
            // Only the start of a parent node can trigger the ordering decision; its end is
            // forwarded unchanged.
            getResult().endSelectedParentNode(locationId);
        }

       
    }

}

}
