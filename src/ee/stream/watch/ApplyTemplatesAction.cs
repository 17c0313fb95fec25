/*
 * Applies the template rules of one mode to nodes and items that a streamed source delivers one at
 * a time. open builds one major context whose focus is a ManualIterator and which carries the mode
 * and the parameters; each arriving item becomes that iterator's context item, and the mode's rule
 * for it is looked up. A parent node with no user rule follows the built-in rule set. A parent
 * node with a rule either runs the body at once or, if the body is consuming, registers the rule's
 * inversion as a watch anchored at the node. Other items are handled immediately. setMode must
 * come before open, and setWatchManager before any node that needs a watch.
 */
using System;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.@event;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.@value;
using Item = net.sf.saxon.om.Item;
using Navigator = net.sf.saxon.tree.util.Navigator;
using StringValue = net.sf.saxon.value.StringValue;
using Whitespace = net.sf.saxon.value.Whitespace;
using Type = net.sf.saxon.type.Type;
using XPathException = net.sf.saxon.trans.XPathException;

namespace com.weldelia.ee.stream.watch
{
    /// <summary>
    /// This class represents processing of a source node that has matched an apply-templates
    /// instruction. Called by the ApplyTemplates expression
    /// </summary>

    public class ApplyTemplatesAction : ItemFeed
    {
        /// <summary>
        /// The mode whose rules are searched; open and both item handlers read it, so it has to be
        /// set before open.
        /// </summary>
        private Component.M mode;
        private XPathContextMajor localContext;               // context for use within within the node (when it arrives)
        private WatchManager watchManager;                    // the registry of Watch triggers
        private ParameterSet actualParams;             // xsl:with-param parameters
        private ParameterSet tunnelParams;             // xsl:with-param parameters sent as tunnel parameters
        /// <summary>
        /// When true, each handled item is reported to the controller's trace listener as it starts
        /// and as it ends.
        /// </summary>
        internal bool tracing;

        /// <summary>
        /// Matches any child node whose parent is the node a watch is anchored at. Watches built
        /// with it fire for the children of the current parent node, which is how built-in rules
        /// that recurse to children reach content arriving after the node's start.
        /// </summary>
        private static AncestorQualifiedPattern CHILD_NODE_SELECTION =
            new AncestorQualifiedPattern(new NodeTestPattern(AnyChildNodeTest.getInstance()), AnchorPattern.getInstance(), AxisInfo.PARENT);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="expression">Actually an instance of StreamingApplyTemplates</param>
        /// <param name="result">The destination for the results (a Receiver)</param>
        /// <param name="context">The dynamic context for the overall expression</param>

        public ApplyTemplatesAction(Expression expression, Feed result, XPathContext context) : base(expression, result, context)
        {
            actualParams = null;
            tunnelParams = null;

            // The flag is read once here, so a later change to the controller's tracing setting
            // does not affect this action.
            tracing = context.getController().isTracing();
        }

        public virtual void setMode(Component.M mode)
        {
            this.mode = mode;
        }

        public virtual void setWatchManager(WatchManager watchManager)
        {
            this.watchManager = watchManager;
        }

        /// <exception cref="XPathException"/>
        public virtual void setActualParams(ParameterSet @params)
        {
            actualParams = @params;
        }

        /// <exception cref="XPathException"/>
        public virtual void setTunnelParams(ParameterSet @params)
        {
            tunnelParams = @params;
        }

        /// <exception cref="XPathException"/>
        public virtual void computeActualParams(WithParam[] @params)
        {
            // Evaluates the with-param expressions in the outer context and replaces whatever
            // setActualParams stored.
            actualParams = Instruction.assembleParams(getContext(), @params);
        }

        /// <exception cref="XPathException"/>
        public virtual void computeTunnelParams(WithParam[] @params)
        {
            tunnelParams = Instruction.assembleTunnelParams(getContext(), @params);
        }

        /// <summary>
        /// Select a template rule to be matched against a given node
        /// </summary>
        /// <param name="node">the node to be matched</param>
        /// <returns>the selected template rule</returns>
        /// <exception cref="XPathException">if any error occurs</exception>

        protected internal virtual Rule getRule(FleetingNode node)
        {
            // Looks the rule up through the mode's actor, using the local context whose focus is
            // the node; a null result means no user rule matched and the built-in rule set takes
            // over.
            return mode.getActor().getRule(node, localContext);
        }

        /// <exception cref="XPathException"/>
        public override void open(Terminator terminator)
        {
            base.open(terminator);
            // Nested actions created below pass a null expression, so the cast yields null and the
            // parameters given through the setters are kept; otherwise they are recomputed from
            // the calling instruction.
            var ext = (ITemplateCall)getExpression();
            if (ext != null)
            {
                computeActualParams(ext.getActualParams());
                computeTunnelParams(ext.getTunnelParams());
            }
            // One context is made per opening and reused for every item; its focus, stack frame
            // and receiver are overwritten item by item.
            localContext = getContext().newContext();
            // The iterator is advanced by hand as items arrive, so its position counts the items
            // this action has handled so far.
            ManualIterator currentIter = new ManualIterator();
            localContext.setCurrentIterator(currentIter);

            localContext.setCurrentComponent(mode);

            localContext.setLocalParameters(actualParams);
            localContext.setTunnelParameters(tunnelParams);
            localContext.setCurrentMode(mode);
            localContext.setCurrentComponent(mode);
            // Group and merge-group iterators are cleared so the templates do not see a grouping
            // that is active in the caller.
            localContext.setCurrentGroupIterator(null);
            localContext.setCurrentMergeGroupIterator(null);

        }

        protected internal virtual XPathContext getLocalContext()
        {
            return localContext;
        }

        public virtual Component getMode()
        {
            return mode;
        }

        /// <exception cref="XPathException"/>
        public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
        {
            if (tracing)
            {
                getContext().getController().getTraceListener().startCurrentItem(node);
            }
            // This is the iterator installed in open; setting the node and advancing the position
            // gives the template the node as context item.
            ManualIterator currentIter = (ManualIterator)localContext.getCurrentIterator();
            currentIter.setContextItem(node);
            currentIter.incrementPosition();

            Rule rule = getRule(node);

            // No user rule matched. The first entry of the built-in action list for this node kind
            // picks the branch; the remaining entries only matter in the default branch.
            if (rule == null)
            {
                BuiltInRuleSet ruleSet = mode.getActor().getBuiltInRuleSet();
                // A rule set of this kind emits a warning for the unmatched node before its action
                // is carried out.
                if (ruleSet is RuleSetWithWarnings)
                {
                    ((RuleSetWithWarnings)ruleSet).outputWarning(node, localContext);
                }
                int[] actions = ruleSet.getActionForParentNodes(node.getNodeKind());
                switch (actions[0])
                {
                    // Deep copy: a watch anchored on the node itself feeds the node's events into
                    // the result through a NoOpenOrCloseFeed, so the copy neither opens nor closes
                    // the result.
                    case BuiltInRuleSet.DEEP_COPY: {
                        NoOpenOrCloseFeed inner = new NoOpenOrCloseFeed(getResult(), getContext());
                        Trigger trigger = CopyOfFeed.getWatch(inner, AnchorPattern.getInstance(), watchManager, getContext());
                        watchManager.addWatch(trigger, true);
                        return null;
                    }
                    // Raises error XTDE0555 naming the node's path, located at the instruction
                    // through locationId.
                    case BuiltInRuleSet.FAIL: {
                        XPathException err = new XPathException("No user-defined template rule matches the node " +
                                Navigator.getPath(node), "XTDE0555");
                        err.setLocator(locationId);
                        throw err;
                    }
                    // Nothing is registered, so the node and all its descendants pass by without
                    // producing output.
                    case BuiltInRuleSet.DEEP_SKIP:
                        return null;
                    // Shallow copy: ShallowCopyEventFeed writes the node's own events, and a
                    // nested ApplyTemplatesAction with the same mode and parameters is watched on
                    // the children, so each child is processed by this mode.
                    case BuiltInRuleSet.SHALLOW_COPY: {
                        XPathContextMajor c2 = localContext;
                        Receiver output = getResult().getReceiver();
                        ShallowCopyEventFeed sc = new ShallowCopyEventFeed(mode.getActor(), new DecomposingFeed(output), c2);
                        ApplyTemplatesAction inner = new ApplyTemplatesAction(null, sc, c2);
                        inner.setMode(mode);
                        inner.setWatchManager(watchManager);
                        inner.setActualParams(actualParams);
                        inner.setTunnelParams(tunnelParams);
                        watchManager.addWatch(new Trigger(CHILD_NODE_SELECTION, inner, c2), true);
                        return null;
                    }
                    default: {
                        // The flags come from scanning every entry. For example, an action list
                        // holding both APPLY_TEMPLATES_TO_ATTRIBUTES and
                        // APPLY_TEMPLATES_TO_CHILDREN sets both flags, and the attributes are
                        // processed before the watch on the children is registered.
                        int applyAttributes = 0, applyChildren = 0;
                        foreach (int a in actions)
                        {
                            if (a == BuiltInRuleSet.APPLY_TEMPLATES_TO_ATTRIBUTES)
                            {
                                applyAttributes = 1;
                            }
                            else if (a == BuiltInRuleSet.APPLY_TEMPLATES_TO_CHILDREN)
                            {
                                applyChildren = 1;
                            }
                        }
                        // Only elements have attributes to process. They are read at once from the
                        // node's attribute axis, in a new context whose focus tracks that
                        // iterator, so no watch is needed for them.
                        if (applyAttributes != 0 && node.getNodeKind() == Type.ELEMENT)
                        {
                            var iter = node.iterateAxis(AxisInfo.ATTRIBUTE);
                            var c2 = localContext.newContext();
                            c2.trackFocus(iter);
                            var target = new StreamingSequenceWriter(getPipelineConfiguration(), getResult());
                            c2.setReceiver(target);
                            mode.getActor().applyTemplates(actualParams, tunnelParams, c2, locationId);
                        }
                        // Children arrive later in the stream, so a nested action with the same
                        // mode and parameters is registered as a watch on them.
                        if (applyChildren != 0)
                        {
                            NoOpenOrCloseFeed inner = new NoOpenOrCloseFeed(getResult(), localContext);
                            ApplyTemplatesAction innerAction = new ApplyTemplatesAction(null, inner, getContext());
                            innerAction.setMode(mode);
                            innerAction.setWatchManager(watchManager);
                            innerAction.setActualParams(actualParams);
                            innerAction.setTunnelParams(tunnelParams);
                            Trigger trigger = new Trigger(CHILD_NODE_SELECTION, innerAction, localContext);
                            watchManager.addWatch(trigger, true);
                        }
                        return null;
                    }
                }
            }

            // A user rule matched. Its action is a TemplateRuleEE, and it is initialized before
            // its body or its inversion is read.
            TemplateRuleEE tr = (TemplateRuleEE)rule.getAction();
            tr.initialize();
            ComponentInversion inversion = null;
            Expression templateBody = tr.getBody();
            // A consuming body reads the node's content, so it cannot run yet: the stack frame is
            // taken from the rule's inversion and the body runs later through its watch. Any other
            // body uses the rule's ordinary stack frame map.
            if (Streamability.getSweep(templateBody) == Sweep.CONSUMING)
            {
                inversion = tr.getInversion();
                localContext.openStackFrame(inversion.getStackFrame());
            } else {
                localContext.openStackFrame(tr.getStackFrameMap());
            }

            // apply the template rule

            localContext.setLocalParameters(actualParams);
            localContext.setTunnelParameters(tunnelParams);
            localContext.setCurrentTemplateRule(rule);
            localContext.setCurrentMode(mode);
            localContext.setCurrentComponent(mode);
            localContext.setCurrentMergeGroupIterator(null);

            // A body that does not consume runs here, at the node's start, with its output written
            // through a StreamingSequenceWriter into the result.
            if (Streamability.getSweep(templateBody) != Sweep.CONSUMING)
            {
                localContext.setReceiver(new StreamingSequenceWriter(getPipelineConfiguration(), getResult()));
                templateBody.process(localContext);
            }

            // The inversion's watch is anchored at this node, so its patterns are matched relative
            // to it as the content streams past; its output joins the result without opening or
            // closing it.
            if (inversion != null)
            {
                Watch w = inversion.getWatch(watchManager, new NoOpenOrCloseFeed(getResult(), getContext()), localContext);
                w.setAnchorNode(node);
                watchManager.addWatch(w, true);
            }
            // Every branch of this method returns null; any content of the node is handled only
            // through the watches registered above.
            return null;
        }

        /// <exception cref="XPathException"/>
        public override void processItem(Item item)
        {
            // Once an earlier item has failed, further items are ignored.
            if (hasFailed())
            {
                return;
            }
            if (tracing)
            {
                getContext().getController().getTraceListener().startCurrentItem(item);
            }
            ManualIterator currentIter = (ManualIterator)localContext.getCurrentIterator();
            currentIter.setContextItem(item);
            currentIter.incrementPosition();
            // The rule, component and mode are set on the context before either branch runs, so
            // both the built-in rules and a user template see them.
            Rule rule = mode.getActor().getRule(item, localContext);
            localContext.setCurrentTemplateRule(rule);
            localContext.setCurrentComponent(mode);
            localContext.setCurrentMode(mode);

            if (rule == null)
            {
                BuiltInRuleSet ruleSet = mode.getActor().getBuiltInRuleSet();
                // Built-in rules run in a minor context of the local context, with their output
                // directed into the result.
                var newContext = localContext.newMinorContext();
                newContext.setReceiver(new StreamingSequenceWriter(getPipelineConfiguration(), getResult()));
                try
                {
                    ruleSet.process(item, actualParams, tunnelParams, newContext, ExplicitLocation.UNKNOWN_LOCATION);
                }
                catch (XPathException e)
                {
                    // An error is handed to dynamicError and handling of this item stops there,
                    // before the end-of-item trace call.
                    dynamicError(e);
                    return;
                }
            }
            else
            {
                // Items that are not parent nodes run the matched template immediately, with the
                // rule's ordinary stack frame map and no inversion.
                TemplateRule tr = (TemplateRule)rule.getAction();
                tr.initialize();
                localContext.openStackFrame(tr.getStackFrameMap());
                localContext.setReceiver(new StreamingSequenceWriter(getPipelineConfiguration(), getResult()));
                try
                {
                    tr.apply(localContext);
                }
                catch (XPathException e)
                {
                    dynamicError(e);
                    return;
                }
            }
            if (tracing)
            {
                getContext().getController().getTraceListener().endCurrentItem(item);
            }
        }

        /// <exception cref="XPathException"/>
        public override void endSelectedParentNode(Location locationId)
        {
            // Reports the end of the item, taking the context item from the outer context.
            if (tracing)
            {
                getContext().getController().getTraceListener().endCurrentItem(getContext().getContextItem());
            }
        }

        /// <exception cref="XPathException"/>
        public override void close()
        {
            base.close();
        }
    }
}
