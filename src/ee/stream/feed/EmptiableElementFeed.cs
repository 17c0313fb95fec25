using System;
using System.Collections;
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trans;




namespace com.weldelia.ee.stream.feed{
    ///
    /// Handle an emptiable element node that is completely supplied by an inner feed.
    ///

    public class EmptiableElementFeed : ComplexNodeEventFeed {

        /*@NotNull*/ 
        private java.util.List pendingNamespaces;
        private bool started;

        public EmptiableElementFeed(
                Expression exp, Feed parentExpressionFeed, XPathContext context) : base (exp, parentExpressionFeed, context){
            pendingNamespaces = new java.util.ArrayList();
	        started = false;
	    }

        ///
        /// Process (including do whatever needs to be done to acknowledge) the subtree rooted at the supplied argument
        /// (or simply append it if the format of the data is known ...
        /// 
        /// @param item the Item to be processed
        /// @throws net.sf.saxon.trans.XPathException
        ///
        public override void processItem(Item item) {
            if (hasFailed()) return;

        // The element start is delayed until the first significant item so that an element
        // receiving no content can be replaced by its on-empty value.
        if (!started) {
            if (item is NodeInfo) {
                NodeInfo e = (NodeInfo) item;
                int nodeClassification = e.getNodeKind();
                if (nodeClassification==net.sf.saxon.type.Type.TEXT) {
                    // A zero-length text node does not count as content and does not cause the
                    // element to be written.
                    if (item.getStringValueCS().length() == 0) {
                        return;
                    }
                }
                // Namespace nodes arriving before the start are held back, because they must
                // follow the start tag and do not by themselves make the element non-empty.
                if (nodeClassification==net.sf.saxon.type.Type.NAMESPACE) {
                    pendingNamespaces.add(item);
                    return;
                }
            }
            // Set before replaying namespaces so the recursive processItem calls skip this branch
            // and append straight to the receiver.
            started = true;
            try {
                ElementCreatorFeed.generateElementStart(this, getContext());
                java.util.Iterator pendingAtts = pendingNamespaces.iterator();
                while (pendingAtts.hasNext()) {
                    net.sf.saxon.om.Item pendingNs = (net.sf.saxon.om.Item)pendingAtts.next();
                    processItem(pendingNs);

                }
            } catch (net.sf.saxon.trans.XPathException e1) {
                dynamicError(e1);
            }
        }

        // Reached also by the first item that triggered the start, so that item is written after
        // the start tag and any pending namespaces.
        getReceiver().append(item);
    }

        public override void open(Terminator terminator) {
            setTerminator(terminator);
            // we don't use the transmitter, because we need to recognize content items apart from document structure
            getResult().open(terminator);
            setReceiver(getResult().getReceiver());
            // Reset on each open so that each new run of the feed begins with the element
            // unwritten.
            started = false;
            pendingNamespaces.clear();
        }

        ///
        /// Used when the event stream being read is exhausted.
        /// This is also used to shut down threads under some error conditions;
        /// but the consumer of events will not attempt to output any further events
        /// 
        /// @throws net.sf.saxon.trans.XPathException
        ///
        public override void close() {
            if (hasFailed()) return;
            // If any content started the element, it is closed normally; otherwise nothing was
            // written and only the on-empty result goes out.
            if (started) {
                try {
                    ElementCreatorFeed.generateElementEnd(this, getContext());
                } catch (net.sf.saxon.trans.XPathException e) {
                    dynamicError(e);
                    return;
                }

                started = false;
            } else {
                // The on-empty expression is evaluated as a single item; a null result means the
                // element produces no output at all.
                Expression onEmpty = ((ElementCreator) getExpression()).getOnEmpty();
                Item result;
                try {
                    result = onEmpty.evaluateItem(getContext());
                } catch (net.sf.saxon.trans.XPathException e) {
                    dynamicError(e);
                    return;
                }
                if (result != null) {
                    getResult().processItem(result);
                }
            }
            getResult().close();
        }

        /// <summary>
        /// Event delivery is done entirely through processItem and close, so these traversal hooks
        /// are never meant to be called.
        /// </summary>
        protected internal override void processLeft(XPathContext context) {
            throw new java.lang.UnsupportedOperationException();
        }

        protected internal override void processRight(XPathContext context) {
            throw new java.lang.UnsupportedOperationException();
        }
    }
}
