/*
 * Streaming support for axis steps. computeStreamability maps the posture of the context item and
 * the axis to a result posture and sweep, and records a reason for each free-ranging case it
 * rejects. toStreamingPattern turns a forward-axis step into a pattern. getWatchMaker builds a
 * pattern through StreamingPatternMaker and wraps it in a WatchMaker, whose makeWatch creates a
 * Trigger on that pattern. When grouping is requested, that Trigger's output first passes through
 * a filter.
 */
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.trans;
using net.sf.saxon.expr.parser;

using com.weldelia.ee.stream.watch;
using com.weldelia.ee.stream.feed;

namespace com.weldelia.ee.stream.adjunct {
    public class AxisExpressionAdjunct : StreamingAdjunct {
        public AxisExpressionAdjunct() { }

        public override Pattern toStreamingPattern(Configuration config) {
            AxisExpression expr = (AxisExpression) getExpression();
            int axis = expr.getAxis();
            // Only forward axes give a pattern. The step is copied and placed after a context item
            // expression, then converted. A reverse axis or an XPathException during conversion
            // gives null.
            if(AxisInfo.isForwards[axis]) {
                try {
                    return new SlashExpression(new ContextItemExpression(), expr.copy(new RebindingMap())).toPattern(config);
                } catch (XPathException) {
                    return null;
                }
            }
            return null;
        }

        public override WatchMaker getWatchMaker(bool forGrouping) {
            Configuration config = getConfiguration();
            var localBindings = new java.util.ArrayList();
            Pattern p =  StreamingPatternMaker.makeStreamingPattern(getExpression(), config, localBindings);
            // When no pattern can be made, the caller gets null instead of a watch maker.
            if (p != null) {
                return new WatchMakerAnonImpl(forGrouping, p);
            }
            else {
                return null;
            }
        }

        private static void addFreeRangingMessage(Expression expr, int axis, Posture posture, java.util.List reasons) {
            // Nothing is recorded when reasons is null. The message names the axis, the context
            // posture and the source line number of the step.
            if (reasons != null) {
                reasons.add("Cannot use the " + AxisInfo.axisName[axis] +
                    " axis when context posture is " + posture + " (line " + expr.getLocation().getLineNumber() + ")");
            }
        }

        private static Trigger makeTrigger(bool grouping, Pattern p, WatchManager manager, Feed output, XPathContext context) {
            // When grouping, the Trigger writes into a FilteringFeed that wraps the real output,
            // so every matched item passes through groupingFilterMatches first.
            if(grouping) {
                output = new FilteringFeed(output, context, new FilterAnonImpl());
            }
            return new Trigger(p, output, context);
        }

        private static int groupingFilterMatches(Item item, int current) {
            // The item is ignored; current 1 gives 1, and any other value gives 2 (for example 0 →
            // 2, 3 → 2).
            return current == 1 ? 1 : 2;
        }

        /// <summary>
        /// Forwards FilteringFeed.Filter.matches to groupingFilterMatches.
        /// </summary>
        private sealed class FilterAnonImpl : FilteringFeed.Filter {
            internal FilterAnonImpl() {
            }
            public int matches(Item item, int n0) {
                return groupingFilterMatches(item, n0);
            }
        }

        /// <summary>
        /// Holds the grouping flag and pattern fixed when getWatchMaker ran; each makeWatch call
        /// builds a new Trigger from them.
        /// </summary>
        private sealed class WatchMakerAnonImpl : WatchMaker {
            public Trigger makeWatch(WatchManager m0, Feed o0, XPathContext c0) {
                return makeTrigger(grouping, P, m0, o0, c0);

            }
            private readonly bool grouping;

            private readonly Pattern P;
            internal WatchMakerAnonImpl(bool grouping, Pattern n0) {
                this.grouping = grouping;

                this.P = n0;

            }
        }

        public override PostureAndSweep computeStreamability(trans.ContextItemStaticInfoEE contextInfo, java.util.List reasons) {
            AxisExpression expr = (AxisExpression) getExpression();

            var contextPosture = contextInfo.getContextItemPosture();
            int axis = expr.getAxis();
            var nodeTest = expr.getNodeTest();
            // A grounded or roaming context decides the result for every axis, and no reason is
            // recorded for either.
            if (contextPosture == Posture.GROUNDED) {
                return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
            }
            else if (contextPosture == Posture.ROAMING) {
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
            else if (contextPosture == Posture.CLIMBING) {
                // From a climbing context, the upward axes and self stay climbing and motionless,
                // while attribute and namespace give striding. Any other axis is free-ranging.
                switch (axis) {
                    case AxisInfo.ANCESTOR:
                    case AxisInfo.ANCESTOR_OR_SELF:
                    case AxisInfo.PARENT:
                    case AxisInfo.SELF:
                        return new PostureAndSweep(Posture.CLIMBING, Sweep.MOTIONLESS);
                    case AxisInfo.ATTRIBUTE:
                    case AxisInfo.NAMESPACE:
                        return new PostureAndSweep(Posture.STRIDING, Sweep.MOTIONLESS);
                    default:
                        addFreeRangingMessage(expr, axis, contextPosture, reasons);
                        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                }
            }
            else if (contextPosture == Posture.STRIDING) {
                // From a striding context, child keeps striding but consumes, while the upward
                // axes give climbing. Descendant axes depend on the node test.
                switch (axis) {
                    case AxisInfo.ANCESTOR:
                    case AxisInfo.ANCESTOR_OR_SELF:
                    case AxisInfo.PARENT:
                        return new PostureAndSweep(Posture.CLIMBING, Sweep.MOTIONLESS);
                    case AxisInfo.ATTRIBUTE:
                    case AxisInfo.NAMESPACE:
                    case AxisInfo.SELF:
                        return new PostureAndSweep(Posture.STRIDING, Sweep.MOTIONLESS);
                    case AxisInfo.CHILD:
                        return new PostureAndSweep(Posture.STRIDING, Sweep.CONSUMING);
                    case AxisInfo.DESCENDANT:
                    case AxisInfo.DESCENDANT_OR_SELF:
                        // If isChildlessNodeKind accepts the node test, the descendant step stays
                        // striding; otherwise it becomes crawling. Both cases consume.
                        if (Streamability.isChildlessNodeKind(nodeTest)) {
                            return new PostureAndSweep(Posture.STRIDING, Sweep.CONSUMING);
                        }
                        else {
                            return new PostureAndSweep(Posture.CRAWLING, Sweep.CONSUMING);
                        }
                    default:
                        addFreeRangingMessage(expr, axis, contextPosture, reasons);
                        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                }
            }
            else if (contextPosture == Posture.CRAWLING) {
                // From a crawling context, child and descendant steps are allowed only for node
                // tests that isChildlessNodeKind accepts, giving striding and consuming. Other
                // node tests break out of the switch, as do axes with no case, and fall through to
                // the free-ranging result below.
                switch (axis) {
                    case AxisInfo.ANCESTOR:
                    case AxisInfo.ANCESTOR_OR_SELF:
                    case AxisInfo.PARENT:
                        return new PostureAndSweep(Posture.CLIMBING, Sweep.MOTIONLESS);
                    case AxisInfo.ATTRIBUTE:
                    case AxisInfo.NAMESPACE:
                        return new PostureAndSweep(Posture.STRIDING, Sweep.MOTIONLESS);
                    case AxisInfo.SELF:
                        return new PostureAndSweep(Posture.CRAWLING, Sweep.MOTIONLESS);
                    case AxisInfo.CHILD:
                    case AxisInfo.DESCENDANT:
                    case AxisInfo.DESCENDANT_OR_SELF:
                        if (Streamability.isChildlessNodeKind(nodeTest)) {
                            return new PostureAndSweep(Posture.STRIDING, Sweep.CONSUMING);
                        }
                        break;
                }
                addFreeRangingMessage(expr, axis, contextPosture, reasons);
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
            else {
                // Any other posture value gives roaming and free-ranging without recording a
                // reason.
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
        }
    }
}
