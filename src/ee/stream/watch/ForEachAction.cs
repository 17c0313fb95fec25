/*
 * Evaluates the body of a for-each over items selected from a streamed input. open creates
 * bodyContext with a ManualIterator as its focus. Each plain item, and each parent node whose body
 * does not consume, is set as the context item and the body is evaluated at once, its items passed
 * to processItems with the result feed. With a consuming body, each selected parent node gets an
 * Activation and a watch from the inversion anchored at it. Nested activations write into their
 * own buffers in valuesAwaitingOutput, which are flushed in start order when the outermost
 * activation ends. setInversion must precede any consuming node.
 */
using System.Collections.Generic;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.@value;
using Configuration = net.sf.saxon.Configuration;
using GroundedValue = net.sf.saxon.om.GroundedValue;
using ItemConsumer = net.sf.saxon.om.ItemConsumer;
using SequenceExtent = net.sf.saxon.value.SequenceExtent;
using SequenceOutputter = net.sf.saxon.@event.SequenceOutputter;
using StringValue = net.sf.saxon.value.StringValue;
using Type = net.sf.saxon.type.Type;
using XPathException = net.sf.saxon.trans.XPathException;
using Feed = com.weldelia.ee.stream.feed.Feed;

namespace com.weldelia.ee.stream.watch
{

    public class ForEachAction : ItemFeed
    {
        /// <summary>
        /// An object holding the state of processing of a for-each instruction when actioned from
        /// a streamed input
        /// </summary>
        public class Activation : java.lang.Object
        {
            public int sequence;
            public bool isDocumentNode;
            public XPathContext context;
            public bool matches;

            public Activation(int sequence)
            {
                this.sequence = sequence;
            }
        }

        protected internal XPathContext bodyContext;
        private WatchManager watchManager;
        /// <summary>
        /// Stack of activations for selected nodes whose processing is in progress.
        /// </summary>
        private java.util.Stack activationStack = new java.util.Stack();
        /// <summary>
        /// Values produced by nested activations; they are output in order when the
        /// activation stack becomes empty.
        /// </summary>
        private java.util.List valuesAwaitingOutput = new java.util.ArrayList(5);
        private Expression action;
        private Inversion inversion;
        private bool actionIsConsuming;
        private SequenceWriter sequenceWriter;

        /// <exception cref="XPathException"/>
        public ForEachAction(WatchManager watchManager, Expression expression, Feed result, XPathContext context)
            : base(expression, result, context)
        {
            this.watchManager = watchManager;
            // The expression must be a ContextSwitchingExpression; its action is the body
            // evaluated for each item, and whether that body is consuming is decided once here.
            action = ((ContextSwitchingExpression)expression).getActionExpression();
            actionIsConsuming = Streamability.getSweep(action) == Sweep.CONSUMING;
        }

        public virtual void setInversion(Inversion inversion)
        {
            this.inversion = inversion;
        }

        protected internal virtual void makeBodyContext()
        {
            // A minor context of the outer context with its own ManualIterator as focus. It is
            // made in open, so items can be handled only after open.
            bodyContext = getContext().newMinorContext();
            ManualIterator currentIter = new ManualIterator();
            bodyContext.setCurrentIterator(currentIter);
        }

        /// <summary>
        /// A new node has arrived. Update the context accordingly, and create the activation
        /// for this node.
        /// </summary>
        /// <param name="node">the arriving node</param>
        /// <returns>the new activation</returns>
        /// <exception cref="XPathException"/>

        private Activation startSelectedNode(FleetingNode node)
        {
            ManualIterator currentIter = (ManualIterator)bodyContext.getCurrentIterator();
            currentIter.setContextItem(node);
            currentIter.incrementPosition();
            XPathContext actionContext;
            // The outermost activation writes straight through bodyContext. One that starts while
            // another is still open gets its own SequenceOutputter and a placeholder slot appended
            // to valuesAwaitingOutput.
            if (activationStack.isEmpty()) {
                actionContext = bodyContext;
            } else {
                actionContext = bodyContext.newMinorContext();
                var resultValue = new SequenceOutputter(getPipelineConfiguration());
                actionContext.setReceiver(resultValue);
                valuesAwaitingOutput.add(StringValue.EMPTY_STRING);
            }
            // sequence is the index of the last slot: for a nested activation, the slot just
            // added; for the outermost one, which starts with the list empty, it is -1 and is not
            // read.
            var activation = new Activation(valuesAwaitingOutput.size() - 1) {
                context = actionContext,
                isDocumentNode = node is FleetingDocumentNode
            };
            activationStack.push(activation);
            return activation;
        }

        /// <exception cref="XPathException"/>
        public override void endSelectedParentNode(Location locationId)
        {
            // Only the consuming path pushes activations, so only that path pops one here.
            if (actionIsConsuming)
            {
                Activation activation = (Activation)activationStack.pop();
                XPathContext actionContext = activation.context;
                // Example: A starts (sequence -1), B starts inside it (slot 0), C inside B (slot
                // 1). C ends and fills slot 1, B ends and fills slot 0, then A ends with the stack
                // empty and B's items are flushed before C's.
                if (activationStack.isEmpty())
                {
                    // Each buffered value's items go to processItems with the result feed, and the
                    // list is then emptied ready for the next outermost activation.
                    java.util.Iterator valueIter = valuesAwaitingOutput.iterator();
                    while (valueIter.hasNext())
                    {
                        Sequence value = (Sequence)valueIter.next();
                        SequenceIterator values = value.iterate();
                        processItems(values, getResult());
                    }
                    valuesAwaitingOutput.clear();
                }
                else
                {
                    // A nested activation takes the items captured by its SequenceOutputter as a
                    // grounded value and stores it in the slot reserved when it started, replacing
                    // the placeholder.
                    var o = (SequenceOutputter)actionContext.getReceiver();
                    var index = activation.sequence;
                    GroundedValue v = SequenceExtent.makeSequenceExtent(o.getList());
                    o.close();
                    valuesAwaitingOutput.set(index, v);
                }

            }
        }

        protected internal virtual WatchManager getWatchManager()
        {
            return watchManager;
        }

        /// <summary>
        /// Get a receiver whose items are passed on to this feed.
        /// </summary>
        /// <returns>a Receiver</returns>
		public override SequenceReceiver getReceiver()
		{
			// Created on first request and reused, so every caller writes through the same
			// StreamingSequenceWriter, which passes the items on to this feed.
			if (sequenceWriter == null)
			{
				sequenceWriter = new StreamingSequenceWriter(getPipelineConfiguration(), this);
			}
			return sequenceWriter;
		}

        protected internal virtual Inversion getInversion()
        {
            return inversion;
        }

        protected internal virtual Expression getAction()
        {
            return action;
        }

        protected internal virtual bool isActionConsuming()
        {
            return actionIsConsuming;
        }

        protected internal virtual XPathContext getBodyContext()
        {
            return bodyContext;
        }

        protected internal virtual java.util.Stack getActivationStack()
        {
            return activationStack;
        }

        protected internal virtual java.util.List getValuesAwaitingOutput()
        {
            return valuesAwaitingOutput;
        }

        /// <exception cref="XPathException"/>
        public override void open(Terminator terminator)
        {
            base.open(terminator);
            makeBodyContext();
        }

        /// <exception cref="XPathException"/>
        override public Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
        {
            if (actionIsConsuming)
            {
                // The action consumes the nodes selected by this
                Activation activation = startSelectedNode(node);

                NoOpenOrCloseFeed inner = new NoOpenOrCloseFeed(getResult(), activation.context);
                Trigger w = inversion.getWatch(watchManager, inner, activation.context);
                w.setAnchorNode(node);
                watchManager.addWatch(w, true);
                return null;
            }
            else
            {
                // the action is evaluated directly with the node as context item
                ManualIterator currentIter = (ManualIterator)bodyContext.getCurrentIterator();
                currentIter.setContextItem(node);
                currentIter.incrementPosition();
                // A body that does not consume can be evaluated at the node's start, because it
                // does not need the content that follows.
                SequenceIterator values = action.iterate(bodyContext);
                processItems(values, getResult());
                return null;
            }
        }

        /// <summary>
        /// An item that is not a parent node brings everything it has with it, so the action is
        /// evaluated with it at once.
        /// </summary>
        /// <exception cref="XPathException"/>
        public override void processItem(Item item)
        {
            // Items of this kind share the same iterator and position count as the selected parent
            // nodes.
            ManualIterator currentIter = (ManualIterator)bodyContext.getCurrentIterator();
            currentIter.setContextItem(item);
            currentIter.incrementPosition();
            processItems(action.iterate(bodyContext), getResult());
        }

        /// <exception cref="XPathException"/>
        public override void close()
        {
            base.close();
        }
    }
}
