/*
 * Handles streaming of calls to a user function whose first argument is absorbed.
 * computeStreamability rejects a crawling first argument and otherwise applies the general rules,
 * with that operand marked as absorbed. getWatchMaker and makeItemFeed both build an
 * AbsorbingFunctionCallAction. The action's open resolves the target function and evaluates the
 * arguments into a fresh local context. On the first item or parent node, it lazily opens the
 * inner watch from the function's inversion. Each incoming item or node is placed in local
 * variable 0 and forwarded to that inner watch. close finishes the inner watch and unregisters it
 * from the watch manager.
 */
using System;
using System.Collections.Generic;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using ikvm.runtime;
using java.util;

namespace com.weldelia.ee.stream.adjunct
{
    public class AbsorbingFunctionCallAdjunct : TransmissionAdjunct
    {
        /// <summary>
        /// Wraps a new action, whose output goes to owner, in a Trigger for the given pattern, so
        /// each watch gets its own action state.
        /// </summary>
        private Trigger getTrigger(Pattern pattern, WatchManager watchManager, Feed owner, XPathContext context)
        {
            AbsorbingFunctionCallAction action = new AbsorbingFunctionCallAction(getExpression(), owner, context);
            action.setWatchManager(watchManager);
            Trigger trigger = new Trigger(pattern, action, context);
            return trigger;
        }

        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
        {
            // A null list is replaced so the reasons added below always have a target, though the
            // caller then cannot see them.
            if (reasons == null) reasons = new ArrayList();
            UserFunctionCall call = (UserFunctionCall) getExpression();
            UserFunction targetFunction = call.getFunction();

            // First set the evaluation modes for the arguments in the expression.

            Operand[] operanda = call.getOperanda().copy(); // Use a copy so as not to modify the original
            // Usages are set on the copy only. Slot 0 starts as TRANSMISSION and is switched to
            // ABSORPTION once the posture check passes. Every other argument takes its usage from
            // the declared type of the matching parameter.
            operanda[0].setUsage(OperandUsage.TRANSMISSION);
            for (int i = 1; i < operanda.Length; i++)
            {
                operanda[i].setUsage(
                    Operand.typeDeterminedUsage(
                        targetFunction.getArgumentType(i).getPrimaryType()));
            }

            // Next: check the processing posture of the first operand. This needs to be
            // recorded so that the Inverter knows how to handle it

            Expression streamedOperand = call.getArg(0);
            // The posture is computed from the call's real first argument, not from the copied
            // operand.
            PostureAndSweep operandPAS = Streamability.getStreamability(
                    streamedOperand,
                    contextInfo,
                    reasons
                    );
            // A crawling first argument makes the call non-streamable. It returns the roaming,
            // free-ranging result and adds a reason.
            if (operandPAS.getPosture() == Posture.CRAWLING)
            {
                reasons.add("The first argument to a function with streamability=absorbing must not have crawling posture");
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }

            operanda[0].setUsage(OperandUsage.ABSORPTION);

            // Applies the general rules to the copied operands, so the call's own operands keep
            // their usages.
            return
                Streamability.generalStreamabilityRules(
                        call,
                        Arrays.asList(operanda),
                        contextInfo,
                        reasons
                );
        }

        /// <summary>
        /// forGrouping is not used. The watch fires on nodes matching a pattern derived from the
        /// first argument.
        /// </summary>
        public override WatchMaker getWatchMaker(bool forGrouping)
        {
            UserFunctionCall call = (UserFunctionCall) getExpression();
            
            Expression streamedOperand = call.getArg(0);
            Configuration config = getConfiguration();

            Pattern consumingPattern = StreamingPatternMaker.makeStreamingPattern(streamedOperand, config, null);
            // No streaming pattern means no watch can be built, and the caller receives null.
            if (consumingPattern==null) {return null;}
            
            return new AbsorbingFunctionCallAdjunct_WatchMaker(this, consumingPattern);
        }

        /// <summary>
        /// Builds the same action as getTrigger, but returns it directly as a feed instead of
        /// wrapping it in a Trigger.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            AbsorbingFunctionCallAction consumer = new AbsorbingFunctionCallAction(getExpression(), @out, context);
            consumer.setWatchManager(watchManager);
            return consumer;
        }

        #region Nested Types

        #region Nested type: AbsorbingFunctionCallAction

        #region Nested Type: AbsorbingFunctionCallAction
        /// <summary>
        /// Feeds streamed items or nodes into the inverted body of the target function. open must
        /// run before any item arrives, because it creates localContext and looks up
        /// targetFunction.
        /// </summary>
        internal class AbsorbingFunctionCallAction : ItemFeed
        {
            private XPathContextMajor localContext;
            private WatchManager watchManager;
            private Watch innerWatch;
            /// <summary>
            /// Reset by open and set by start, so the inner watch is created once per open.
            /// </summary>
            private bool started;
            private StreamableUserFunction targetFunction;
            
            /// <summary>
            /// Idempotent. The first call gets the inner watch from the function's inversion, which
            /// writes to this feed's result, and opens it with a fresh Terminator.
            /// </summary>
            private new void start()
            {//throws XPathException{
                if (!started)
                {
                    started = true;
                    ComponentInversion inversionComponent = targetFunction.getInversion();
                    innerWatch = inversionComponent.getWatch(watchManager, getResult(), localContext);
                    innerWatch.open(new Terminator());
                }
            }
        
            public AbsorbingFunctionCallAction(Expression expression, Feed @out, XPathContext context)
                    : base(expression, @out, context)
            {

            }

            /// <summary>
            /// The target component is looked up through the current context each time the action
            /// opens. Arguments are evaluated into the new stack frame, and slot 0 is overwritten
            /// later by each node or item.
            /// </summary>
            public override void open(Terminator terminator)
            {//throws XPathException{
                base.open(terminator);
                UserFunctionCall call = (UserFunctionCall) getExpression();
                Component target = call.getTargetComponent(getContext());
                targetFunction = (StreamableUserFunction) target.getActor();
                targetFunction.makeInversion();
                localContext = getContext().newContext();
                localContext.setCurrentComponent(target);
                Sequence[] arguments = call.evaluateArguments(getContext(), true);
                
                localContext.setStackFrame(targetFunction.getStackFrameMap(), arguments);
                // Resetting this makes the next start after a re-open build a new inner watch.
                started = false;
            }

            public virtual void setWatchManager(WatchManager watchManager) {
                this.watchManager = watchManager;
            }

            public override Receiver startSelectedParentNode(FleetingParentNode node, Location location)
            {
                //throws XPathException
                
                localContext.setLocalVariable(0, node);
				
				// This must be read before start, because start sets started to true.
				bool firstTime = !started;
                start();
                innerWatch.setAnchorNode(node);
                // The inner watch is registered with the manager only once. Later parent nodes
                // only move its anchor.
                if (firstTime) {
					// Normal rules: the inner watch is added as a separate watch
					watchManager.addWatch(innerWatch, false);
				}

				// Returning null means no receiver is supplied here. Content events reach the
				// inner watch through the watch manager.
				return null;
			}

            public override void processItem(Item item)
            {// throws XPathException
                // Once the feed has failed, further items are dropped.
                if (hasFailed()) return;
                localContext.setLocalVariable(0, item);
                start();
                ((Trigger) innerWatch).getAction().processItem(item);
            }

            public override void endSelectedParentNode(Location location)
            {//throws XPathException {

            }

            /// <summary>
            /// start is called first so that innerWatch exists even when no node or item arrived,
            /// for example with an empty input. The inner watch can then be closed and its function
            /// result produced.
            /// </summary>
            public override void close()
            {// throws XPathException
                start();
                innerWatch.close();
                
                watchManager.removeWatch(innerWatch);
            }
        }
        #endregion
        #endregion

        #region Nested type: AbsorbingFunctionCallAdjunct_WatchMaker

        /// <summary>
        /// Keeps the adjunct and pattern so that each makeWatch call returns a new Trigger with its
        /// own action.
        /// </summary>
        internal sealed class AbsorbingFunctionCallAdjunct_WatchMaker : WatchMaker
        {
            private readonly AbsorbingFunctionCallAdjunct expr;
            private readonly Pattern pattern;

            internal AbsorbingFunctionCallAdjunct_WatchMaker(AbsorbingFunctionCallAdjunct expr, Pattern pattern)
            {
                this.expr = expr;
                this.pattern = pattern;
            }

            public Trigger makeWatch(WatchManager watchManager, Feed owner, XPathContext context)
            {
                return expr.getTrigger(pattern, watchManager, owner, context);
            }
        }

        #endregion

        #endregion
    }
}
