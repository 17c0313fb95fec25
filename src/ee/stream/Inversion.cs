using System.Collections.Generic;
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.ee.stream
{
    /// <summary>
    /// An inversion object is a recipe for evaluating a streamable expression by navigating a tree
    /// ("sweeping"), visiting nodes in a streamable order and invoking "watches" for each node matching
    /// some predicate, which will then evaluate the expression (possibly using further downward navigation
    /// of the tree).
    /// </summary>
    public class Inversion
    {
        /// <summary>
        /// These codes go both into PushAction.pushMethod and into Expression.setEvaluationMethod.
        /// getWatch accepts only these two values and throws on any other, so a new method needs
        /// handling there and in getMethodName.
        /// </summary>
        private const int WatchMethod = 8;
        private const int ItemFeedMethod = 16;

        /// <summary>
        /// The route, visiting each expression in turn from the outermost expression to the innermost
        /// </summary>
        private List<PushAction> route = new List<PushAction>();


        /// <summary>
        /// Inverts a streamable expression, thereby creating the information needed
        /// to stream the expression.
        /// </summary>
        /// <param name="exp">the streamable expression</param>
        /// <param name="forGrouping">true if inverting for the purpose of grouping</param>
        /// <returns> Inversion a WatchableEvaluator object which can be called to evaluate the
        ///           path expression</returns>
        /// <exception cref="Net.Sf.Saxon.Trans.XPathException"> </exception>
        static public Inversion invertExpression(Expression exp, bool forGrouping) {
            // The inversion is cached on the expression under "inversion" (stored at the end of
            // this method), so later calls return the same object and the same route list.
            var wp = (Inversion) exp.getExtraProperty("inversion");
            if (wp != null) {
                return wp;
            }

            wp = new Inversion();
            // Use a breadth-first traversal because we operate top-down

            if (Streamability.getSweep(exp) == Sweep.CONSUMING) {
                // |Expression|==|Watch Expression arguments|==> descend into argument
                PushAction wpAction = makePushAction(exp, forGrouping);
                if (wpAction != null) {
                    wp.append(wpAction);
                    // An action with a watch maker handles everything below it, so descent into
                    // the operands happens only for item-feed actions.
                    if (wpAction.watchMaker == null) {
                        processChildExpressions(exp, wpAction, wp, forGrouping);
                    }
                }

                var route = wp.getRoute();
                // The route is never empty here, because makePushAction either returns an action
                // or throws. Its innermost action must be a watch; a chain that ends in an item
                // feed would have nothing to react to the nodes.
                if(route[route.Count-1].pushMethod != WatchMethod) {
                    var de = new XPathException("No streamable path found in expression " + exp.toShortString(), "SXST0060");
                    de.setLocator(exp.getLocation());
                    throw de;
                }
            } else if (Streamability.getSweep(exp) == Sweep.MOTIONLESS) {
                // There are cases where the expression doesn't need any input -
                // just a watch or just to inherit the watch of an outer expression
                if (wp.getRoute().Count == 0) {
                    // accumulator-after values exist only after the subtree has been read. An
                    // expression that consumes nothing never reaches that point, so the call is
                    // rejected with XTDE3420.
                    if (dependsOnPostDescentAccumulator(exp)) {
                        var de = new XPathException("Call to post-descent accumulator function occurs within a template that does not consume the input", "XTDE3420");
                        de.setLocator(exp.getLocation());
                        throw de;
                    }
                    // The watch maker carries the real expression. The empty-sequence literal is
                    // only what explain reports for this action.
                    var wpAction = new PushAction {
                        watchMaker = new MotionlessWatchMaker(exp),
                        pushMethod = WatchMethod,
                        expression = Literal.makeEmptySequence()
                    };
                    wp.append(wpAction);
                }
            } else {
                // Only consuming and motionless expressions can be inverted; any other sweep is
                // rejected here.
                throw new IllegalStateException();
            }

            exp.setExtraProperty("inversion", wp);
            return wp;
        }

        /// <summary>
        /// Construct a push action, which describes how one node in a sweep can be navigated
        /// </summary>
        /// <param name="exp">the expression whose inversion us being constructed</param>
        /// <param name="forGrouping">true if constructing an inversion for the purpose of grouping</param>
        /// <returns></returns>
        /// <exception cref="Net.Sf.Saxon.Trans.XPathException"></exception>
        static private PushAction makePushAction(Expression exp,bool forGrouping) {
            var config = exp.getConfiguration();
            var wpOperand = Streamability.getConsumingOperand(exp);
            var wpAction = new PushAction();
            wpAction.expression = exp;
            wpAction.adjunct = StreamingAdjunct.makeStreamingAdjunct(config, exp);
            wpAction.watchMaker = wpAction.adjunct.getWatchMaker(forGrouping);
            // Precedence is: the adjunct's own watch, then an item feed through a consuming
            // operand, then an implicit copy matched by a streaming pattern.
            if (wpAction.watchMaker != null) {
                exp.setEvaluationMethod(WatchMethod);
                wpAction.pushMethod = WatchMethod;
            } else if(wpOperand != null) {
                wpAction.pushMethod = ItemFeedMethod;
                exp.setEvaluationMethod(ItemFeedMethod);
            } else {
                var warnings = new java.util.ArrayList();
                var pathPattern = StreamingPatternMaker.makeStreamingPattern(exp, config, warnings);
                if (pathPattern != null) {
                    // The implicit-copy warning is suppressed when inverting for grouping.
                    if (!forGrouping) {
                        config.getLogger().warning("** Warning: implicit copy generated for " + exp.toShortString() + " at line " + exp.getLocation().getLineNumber() + " **");
                    }
                    // Matching the current group applies only to a current-group call that is
                    // being inverted for grouping.
                    bool matchCurrent = exp is CurrentGroupCall && forGrouping;
                    wpAction.watchMaker = new PatternWatchMaker(pathPattern, matchCurrent);
                    wpAction.pushMethod = WatchMethod;
                    return wpAction;
                }
                // This error carries neither an error code nor a locator.
                throw new XPathException("No watch found for " + exp.toShortString());
            }
            return wpAction;
        }

        /// <summary>
        /// Append the action needed to process a given node to the Inversion object; this will be
        /// the innermost action found so far
        /// </summary>
        /// <param name="action">the action needed to process a given node</param>
        public virtual void append(PushAction action) {
            route.Add(action);
        }

        /// <summary>
        /// Invert the child expressions of a given expression
        /// </summary>
        /// <param name="exp">the given expression</param>
        /// <param name="pushAction">ptr to the given push action</param>
        /// <param name="push">ptr to the current overall invrersion object</param>
        /// <param name="forGrouping">true if invert for grouping</param>
        /// <exception cref="Net.Sf.Saxon.Trans.XPathException"></exception>
        static private void processChildExpressions(Expression exp, PushAction pushAction, Inversion push, bool forGrouping) {
            int sequence = 0;
            // The downward dependency describes how to inert the child expression that has to be
            // evaluated first to enable the lower-level nodes (higher sweep numbers) to be detected
            Expression downwardDependency = null;
            // Only operands with the same focus as the parent are inverted. Operands with a
            // different focus still advance sequence.
            foreach (Operand o in exp.operands()) {
                Expression child = o.getChildExpression();
                if (o.hasSameFocus()) {
                    Sweep childSweep = Streamability.getSweep(child);
                    if (childSweep == Sweep.CONSUMING) {
                        // At most one same-focus operand may consume the input, because a single
                        // pass cannot descend twice. The second one found is rejected.
                        if (downwardDependency != null) {
                            var de = new XPathException("Expression " + exp.getExpressionName() + 
                                                        " has more than one subexpression that reads descendants. The first is " + 
                                                        downwardDependency + "; the second is " + child, "SXST0060");
                            de.setLocator(exp.getLocation());
                            throw de;
                        }
                        PushAction action = makePushAction(child,forGrouping);
                        push.append(action);
                        // sequence is the operand's position among all operands, so the adjunct
                        // builds the feed for that exact operand. For example, a consuming third
                        // operand gives sequence 2.
                        pushAction.feedMaker = pushAction.adjunct.getFeedMaker(sequence);
                        pushAction.streamingChildSequence = sequence;
                        if (action.watchMaker == null) {
                            processChildExpressions(child, action, push, forGrouping);
                        }
                        downwardDependency = child;
                    } else if (child is ContextItemExpression) {
                        var action = new PushAction {
                            expression = child,
                            pushMethod = WatchMethod,
                            watchMaker = new CopyOfWatchMaker()
                        };
                        push.append(action);
                        pushAction.feedMaker = pushAction.adjunct.getFeedMaker(sequence);
                        pushAction.streamingChildSequence = sequence;
                    } else if (childSweep == Sweep.MOTIONLESS) {
                        // A motionless operand that comes before any consuming operand runs before
                        // descent, so it cannot read accumulator-after. One that comes after it
                        // may.
                        if(downwardDependency==null && dependsOnPostDescentAccumulator(child)) {
                            var de = new XPathException("Call to post-descent accumulator function occurs within an instruction that is not a post-descent instruction", "XTDE3420");
                            de.setLocator(child.getLocation());
                            throw de;
                        }
                    } else {
                        throw new IllegalStateException();
                    }
                }
                sequence++;
            }
        }

        private static Trigger makeMotionlessWatch(Expression exp, WatchManager watchManager, Feed feed, XPathContext context) {
            var motionLess = new MotionlessFeed(exp, feed, context);
            return new Trigger(AnchorPattern.getInstance(), motionLess, context);
        }


        /// <summary>
        /// Get the route, as a list
        /// </summary>
        /// <returns></returns>
        public virtual IList<PushAction> getRoute() {
            return route;
        }

        /// <summary>
        /// Construct the watch for the Inversion object.
        /// Will be called at run-time
        /// </summary>
        /// <param name="watchManager">the watch manager that is implementing the sweep</param>
        /// <param name="parentFeed">the feed containing the (top-level) node to be watched</param>
        /// <param name="context">the dynamic context</param>
        /// <returns>the chain of triggers, working from the outermost expression inwards</returns>
        /// <exception cref="Net.Sf.Saxon.Trans.XPathException"></exception>
        public virtual Trigger getWatch(WatchManager watchManager, Feed parentFeed, XPathContext context) {
            // The route is walked from the outermost action inwards. Each item feed wraps the feed
            // built so far, and the first watch action ends the walk.
            foreach (var pushAction in getRoute()) {
                int method = pushAction.pushMethod;
                var feedMaker = pushAction.feedMaker;
                Expression exp = pushAction.getExpression();
                if (method == ItemFeedMethod) {
                    if (feedMaker == null) {
                        // An item-feed action has no feed maker when none of its same-focus
                        // operands consumed input, or when the adjunct supplied none. That
                        // surfaces here at run time as SXST0060.
                        var de = new XPathException("Streaming is not possible for " + exp.getExpressionName() + " expression. (No feedMaker available for item feed)", "SXST0060");
                        de.setLocator(exp.getLocation());
                        throw de;
                    }
                    parentFeed = feedMaker.makeItemFeed(watchManager, parentFeed, context);
                } else if (method == WatchMethod) {
                    var watchMaker = pushAction.watchMaker;
                    if (watchMaker == null) {
                        var de = new XPathException("Streaming is not possible for " + exp.getExpressionName() + 
                            "expression. (Internal error: watch action with no watch maker)", "SXST0060");
                        de.setLocator(exp.getLocation());
                        throw de;
                    }
                    return watchMaker.makeWatch(watchManager, parentFeed, context);
                } else {
                    throw new IllegalStateException("unknown push method " + method);
                }
            }
            // This is reached only when the route holds no watch action, for example an empty
            // route or a route of item feeds alone.
            return new Trigger(new NodeTestPattern(ErrorType.getInstance()), parentFeed, context);
        }

        private static Trigger makeCopyOfWatch(WatchManager watchManager, Feed parentFeed, XPathContext context) {
            // It's a copyOf
            var copyOf = new CopyOfFeed(watchManager, parentFeed, context);
            return new Trigger(AnchorPattern.getInstance(), copyOf, context);
        }

        private static Trigger makePatternWatch(Pattern pathPattern, bool matchCurrent, WatchManager watchManager, Feed parentFeed, XPathContext context) {
            var watch = CopyOfFeed.getWatch(parentFeed, pathPattern, watchManager, context);
            // Set after the watch is obtained, so every watch from this maker carries the
            // matchCurrent flag fixed when the inversion was built.
            watch.setMatchCurrentGroup(matchCurrent);
            return watch;
        }

        public class PushAction
        {
            public Expression expression;
            /// <summary>
            /// This is the index, within the parent's operand list, of the operand that consumes
            /// the input. It is set only on item-feed actions.
            /// </summary>
            public int streamingChildSequence;
            public StreamingAdjunct adjunct;
            public int pushMethod;
            /// <summary>
            /// Set by processChildExpressions on the parent action, never on the action for the
            /// child itself.
            /// </summary>
            public FeedMaker feedMaker;
            public WatchMaker watchMaker;

            public virtual Expression getExpression() {
                return expression;
            }
        }

        /// <summary>
        /// Print an explanation of this expression in XML
        /// </summary>
        /// <param name="out">the expression output destination</param>
        public virtual void explain(ExpressionPresenter @out) {
            @out.startElement("streamingRoute");
            // Actions are listed innermost first, the reverse of route order.
            for (int i = route.Count - 1; i >= 0; i--) {
                var action = route[i];
                @out.startSubsidiaryElement("expression");
                @out.emitAttribute("name", (action.getExpression() != null ? action.getExpression().getExpressionName() : "*unknown*"));
                @out.emitAttribute("method", getMethodName(action.pushMethod));
                @out.endSubsidiaryElement();
            }
            @out.endElement();
        }

        private string getMethodName(int method) {            
            switch (method) {
                case WatchMethod:
                    return "watch";
                case ItemFeedMethod:
                    return "itemFeed";
                default:
                    // An unrecognized method code is printed as its number.
                    return "" + method;
            }
        }

        private static bool dependsOnPostDescentAccumulator(Expression exp) {
            if(exp.isCallOn(typeof(AccumulatorFn.AccumulatorAfter))) {
                return true;
            }
            foreach (Operand o in exp.operands()) {
                Expression child = o.getChildExpression();
                if (dependsOnPostDescentAccumulator(child)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Construct a copy of this inversion object
        /// </summary>
        /// <returns></returns>
        public virtual Inversion copy() {
            var citw = new Inversion();
            // This is a shallow copy. The two inversions have separate lists but share the same
            // PushAction objects, so changing an action's fields affects both.
            citw.route.AddRange(route);
            return citw;
        }

        /// <summary>
        /// Prepend a push action to the route
        /// </summary>
        /// <param name="action"></param>
        public virtual void prepend(PushAction action) {
            // The inserted action becomes the outermost one, so getWatch applies it before all
            // existing actions.
            route.Insert(0, action);
        }

        private sealed class MotionlessWatchMaker : WatchMaker
        {
            private readonly Expression expression;

            internal MotionlessWatchMaker(Expression expression) {
                this.expression = expression;
            }

            public Trigger makeWatch(WatchManager manager, Feed parentFeed, XPathContext context) {
                return makeMotionlessWatch(expression, manager, parentFeed, context);
            }
        }

        private sealed class CopyOfWatchMaker : WatchMaker
        {
            internal CopyOfWatchMaker() {
            }

            public Trigger makeWatch(WatchManager manager, Feed parentFeed, XPathContext context) {
                return makeCopyOfWatch(manager, parentFeed, context);
            }
        }

        private sealed class PatternWatchMaker : WatchMaker
        {
            private readonly Pattern pathPattern;
            private readonly bool matchCurrent;

            internal PatternWatchMaker(Pattern pathPattern, bool matchCurrent) {
                this.pathPattern = pathPattern;
                this.matchCurrent = matchCurrent;
            }

            public Trigger makeWatch(WatchManager manager, Feed parentFeed, XPathContext context) {
                return makePatternWatch(pathPattern, matchCurrent, manager, parentFeed, context);
            }
        }

    }
}
