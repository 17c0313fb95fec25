using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;
using net.sf.saxon.value;
using Feed = com.weldelia.ee.stream.feed.Feed;
using WatchManager = com.weldelia.ee.stream.watch.WatchManager;

namespace com.weldelia.ee.stream.adjunct
{
    /// <summary>
    /// This copes with streaming for the xsl:next-match function in XSLT
    /// </summary>
    public class NextMatchAdjunct : StreamingAdjunct
    {
        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
        {
            // The synthetic context-item operand goes first, before the instruction's own
            // operands.
            var operands = new java.util.ArrayList(10);

            // simulate the evaluation of next-match() as an operand that absorbs
            // a striding context node
            ContextItemExpression dummyItem = new ContextItemExpression();
            ExpressionTool.copyLocationInfo(getExpression(), dummyItem);
            // A striding posture for any node models next-match consuming the current node
            // from the stream.
            ContextItemStaticInfoEE cisi = new ContextItemStaticInfoEE(
                    AnyNodeTest.getInstance(), false, Posture.STRIDING);
            dummyItem.setStaticInfo(cisi);
            // Absorption usage with a single-node type lets the general rules treat the implicit
            // context node like any other operand.
            operands.add(new Operand(getExpression(), dummyItem, new OperandRole(0, OperandUsage.ABSORPTION, SequenceType.SINGLE_NODE)));
            // and then add the child operands as usual
            java.util.Iterator iterator = getExpression().operands().iterator();
            while (iterator.hasNext())
            {
                Operand o = (Operand)iterator.next();
                operands.add(o);
            }
            // The streamability verdict comes from the general rules over the combined operand
            // list, so no next-match-specific rule applies here.
            return Streamability.generalStreamabilityRules(getExpression(), operands, contextInfo, reasons);
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public override WatchMaker getWatchMaker(bool forGrouping)
        {
            // The forGrouping flag is ignored; the same watch maker is returned either way.
            return new NextMatchWatchMaker(this);
        }

        internal sealed class NextMatchWatchMaker : java.lang.Object, WatchMaker
        {
            internal NextMatchAdjunct enclosing;

            /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
            public Trigger makeWatch(WatchManager manager, Feed user, XPathContext context)
            {
                // The mode is read at watch creation, so the action applies templates in the mode
                // current at that moment.
                net.sf.saxon.expr.Component.M currentMode = context.getCurrentMode();
                NextMatchAction action = new NextMatchAction(enclosing.getExpression(), user, context);
                action.setMode(currentMode);
                action.setWatchManager(manager);
                // The anchor pattern makes the trigger fire on the node the watch is anchored at.
                return new Trigger(AnchorPattern.getInstance(), action, context);
            }

            internal NextMatchWatchMaker(NextMatchAdjunct _enclosing)
            {
                {
                    this.enclosing = _enclosing;
                }
            }

        }

    }
}
