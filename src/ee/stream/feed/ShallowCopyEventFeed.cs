/*
 * Streams a shallow copy of the context node. open writes the start of a document or element to
 * the result receiver, and processItem passes each item straight to that receiver as content.
 * close then writes the matching end event. For an element, open also copies its namespaces and
 * applies the given mode to its attributes, passing on the caller's local and tunnel parameters.
 * Both open and close read the context item from the same context and cast it to NodeInfo, so it
 * must be a node and must stay the same between the two calls.
 */
namespace com.weldelia.ee.stream.feed{
    using System;
    using com.weldelia.ee.stream.watch;
    using net.sf.saxon.@event;
    using net.sf.saxon.expr;
    using net.sf.saxon.expr.instruct;
    using net.sf.saxon.expr.parser;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using net.sf.saxon.tree.iter;
    using net.sf.saxon.tree.util;
    using net.sf.saxon.type;
    using net.sf.saxon.value;
    using ItemType = net.sf.saxon.type.ItemType;

    public class ShallowCopyEventFeed : ItemFeed
    {
        /// <summary>
        /// Mode whose templates are applied to the copied element's attributes.
        /// </summary>
        internal net.sf.saxon.trans.Mode mode;

        /// <summary>
        /// No expression is given to the base feed; the parent feed becomes the result whose
        /// receiver gets every event written here.
        /// </summary>
        public ShallowCopyEventFeed(net.sf.saxon.trans.Mode mode, Feed parentExpressionFeed, net.sf.saxon.expr.XPathContext context) : base(null, parentExpressionFeed, context)
        {
            this.mode = mode;
        }
    
        public override void open(Terminator terminator)
        {
            base.open(terminator);
            XPathContext context = this.getContext();
            Receiver receiver = this.getResult().getReceiver();
            NodeInfo contextNode = (NodeInfo)context.getContextItem();
            int kind = contextNode.getNodeKind();
            // A document node yields only start and end document events; every other node kind is
            // written as an element.
            if (kind == net.sf.saxon.type.Type.DOCUMENT)
            {
                receiver.startDocument(0);
            }
            else
            {
                receiver.startElement(NameOfNode.makeName(contextNode), AnyType.getInstance(), ExplicitLocation.UNKNOWN_LOCATION, 0);
                NamespaceIterator.sendNamespaces(contextNode, receiver);
                AxisIterator atts = contextNode.iterateAxis(AxisInfo.ATTRIBUTE);
                // This first attribute iterator is used only to compare against the shared empty
                // instance. A fresh iterator supplies the focus, so the attribute sequence starts
                // at its first item.
                if (atts != EmptyIterator.OfNodes.THE_INSTANCE)
                {
                    XPathContextMajor newContext = context.newContext();
                    newContext.setReceiver(this.getResult().getReceiver());
                    newContext.trackFocus(contextNode.iterateAxis(AxisInfo.ATTRIBUTE));
                    mode.applyTemplates(context.getLocalParameters(), context.getTunnelParameters(), newContext, ExplicitLocation.UNKNOWN_LOCATION);
                }
            }
        }
    
        public override void processItem(Item item)
        {
            this.getResult().getReceiver().append(item);
        }
    
        public override void close()
        {
            XPathContext context = this.getContext();
            Receiver receiver = this.getResult().getReceiver();
            NodeInfo contextNode = (NodeInfo)context.getContextItem();
            int kind = contextNode.getNodeKind();
            if (kind == net.sf.saxon.type.Type.DOCUMENT)
            {
                receiver.endDocument();
            }
            else
            {
                receiver.endElement();
            }
            base.close();
        }
    }
}
